// Stand-in for Mono.Android's Android.Resource: the ids of the platform's own resources that the
// code names.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int StateEnabled = 16842910;
        }

        public sealed class Id
        {
            public const int Home = 16908332;
        }
    }
}
