/*
 * Members a platform renderer exposes: script text and JavaScript injection.
 */
namespace GarlaNix.PCL
{
    public interface IHybridWebViewRenderer
    {
        string GetDeviceInfoScript();

        string GetFuncScript();
        void InjectJS(string script);
    }
}
