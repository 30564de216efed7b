/* Stand-in for Windows' urlmon.dll, which Mono does not have: PreviewBrowserControl calls this to
   turn off navigation sounds. There are none here, so it does nothing and returns S_OK (0). */
int CoInternetSetFeatureEnabled(int feature, unsigned int flags, int enable)
{
    return 0;
}
