/*
 * Lets a platform receive app pause and resume notices passed on from MonoExecutor.
 */
namespace Alvezo.Advertisements
{
    internal interface IActive
    {
        void OnPause();

        void OnResume();
    }
}
