using Xamarin.Forms;


namespace IXMETO
{
    // Defines an attached property "TagProperty" so a tag can be associated with a bindable object
    // and retrieved later.
    public class BindableAttr
    {
        /// <summary>
        /// Attached property that lets string tags be read and written on any BindableObject
        /// through GetTag and SetTag.
        /// </summary>
        public static readonly BindableProperty TagProperty =
            BindableProperty.Create("Tag", typeof(string), typeof(BindableAttr), default(string), 
                BindingMode.OneWay);

        public static string GetTag(BindableObject bindable)
        {
            return (string)bindable.GetValue(TagProperty);
        }

        public static void SetTag(BindableObject bindable, string value)
        {
            bindable.SetValue(TagProperty, value);
        }
    }
}
