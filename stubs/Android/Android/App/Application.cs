// Stand-in for Mono.Android's Android.App.Application: the process-wide application context.
namespace Android.App
{
    public class Application : Android.Content.Context
    {
        static Android.Content.Context _context;

        /// <summary>The application context; the host sets it when it creates the application.</summary>
        public static Android.Content.Context Context
        {
            get => _context ??= new Application();
            set => _context = value;
        }
    }
}
