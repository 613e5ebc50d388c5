/*
 * Declares three parameterless, void-returning delegate types for callbacks with no arguments.
 */
namespace NewRogic
{
    public delegate void DelegateDownload();
    public delegate void DelegateRun();
    public delegate void DelegateStop();
}
