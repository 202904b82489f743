// The ids of the app's Android resources, as aapt generates them.
namespace IXMETO.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int dfsblgicon = 2130837504;
        }
    }
}
