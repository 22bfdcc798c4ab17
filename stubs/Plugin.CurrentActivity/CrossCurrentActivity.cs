// Stand-in for the outside package Plugin.CurrentActivity: only what Voice's Android head uses.
// It keeps the activity in front and the application context, which the start (MainActivity) sets through Init(this, savedInstanceState).
using Android.App;
using Android.Content;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Activity activity, Android.OS.Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    class CurrentActivityImplementation : ICurrentActivity
    {
        public Activity Activity { get; set; }
        public Context AppContext { get; private set; }

        public void Init(Activity activity, Android.OS.Bundle bundle)
        {
            Activity = activity;
            AppContext = activity;
        }
    }
}
