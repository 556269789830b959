// Stand-in for the Android cloud-save plug-in: not available on this machine.
public static class AndroidSave
{
    public static bool isAvalible
    {
        get { return false; }
    }

    public static void ResetAllValues()
    {
    }
}
