// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager: the generated Resource classes
// call it to refresh their ids; this host has no Android resource table, so there is nothing to do.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
