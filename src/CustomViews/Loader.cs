using Xamarin.Forms;

namespace ixtaTro.CustomViews
{
    /// <summary>
    /// A running activity indicator centred over the page; pages show and hide it with IsVisible.
    /// </summary>
    public class Loader : StackLayout
    {
        public Loader()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            Children.Add(new ActivityIndicator { IsRunning = true });
        }
    }
}
