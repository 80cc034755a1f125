// Stand-in for NBSP.MaterialFilePicker (the MaterialFilePicker library's binding): the picker is a
// screen of its own that browses the device's storage; here it keeps the settings it is given and
// Start opens nothing, so no file is picked and no result comes back.
using Android.App;
using Java.Util.Regex;

namespace NBSP.MaterialFilePicker
{
    public class MaterialFilePicker : Java.Lang.Object
    {
        public Activity Activity { get; private set; }
        public Android.Support.V4.App.Fragment SupportFragment { get; private set; }
        public int RequestCode { get; private set; }
        public Pattern Filter { get; private set; }
        public string RootPath { get; private set; }
        public bool HiddenFiles { get; private set; }
        public bool CloseMenu { get; private set; }

        public MaterialFilePicker WithActivity(Activity activity) { Activity = activity; return this; }
        public MaterialFilePicker WithSupportFragment(Android.Support.V4.App.Fragment fragment) { SupportFragment = fragment; return this; }
        public MaterialFilePicker WithRequestCode(int requestCode) { RequestCode = requestCode; return this; }
        public MaterialFilePicker WithFilter(Pattern filter) { Filter = filter; return this; }
        public MaterialFilePicker WithRootPath(string rootPath) { RootPath = rootPath; return this; }
        public MaterialFilePicker WithHiddenFiles(bool show) { HiddenFiles = show; return this; }
        public MaterialFilePicker WithCloseMenu(bool closeMenu) { CloseMenu = closeMenu; return this; }

        public void Start()
        {
        }
    }
}
