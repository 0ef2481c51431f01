/*
 * Defines two WPF buttons that take their look from default styles keyed to their own types. One
 * adds a CornerRadius property for per-corner rounding, and a subclass adds separate images for
 * the hovered and unhovered states. Each property is a registered dependency property with a CLR
 * wrapper, so XAML, styles and bindings can set it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wallpaper.CustomControls
{
    /// <summary>
    /// 指定角的圆角按钮
    /// </summary>
    public class RadiumCornerButton : Button
    {
        public static readonly DependencyProperty RadiumCornerProperty;
        static RadiumCornerButton()
        {
            // The default is square corners, and AffectsRender makes any change to the value
            // trigger a re-render.
            RadiumCornerProperty = DependencyProperty.Register("RadiumCorner", typeof(CornerRadius), typeof(RadiumCornerButton), new FrameworkPropertyMetadata(new CornerRadius(0), FrameworkPropertyMetadataOptions.AffectsRender));
            // Overriding the default style key makes WPF look for a theme style that targets this
            // type instead of the plain Button style; without a matching style the control has no
            // template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RadiumCornerButton), new FrameworkPropertyMetadata(typeof(RadiumCornerButton)));
        }

        public CornerRadius RadiumCorner
        {
            // The wrapper only forwards to GetValue and SetValue, because XAML and bindings set
            // the dependency property directly and bypass the wrapper.
            get { return (CornerRadius)GetValue(RadiumCornerProperty); }
            set { SetValue(RadiumCornerProperty, value); }
        }

    }

    public class RadiumCornerHoverImageButton : RadiumCornerButton
    {
        public static readonly DependencyProperty UnhoverImageProperty;
        public static readonly DependencyProperty HoverImageProperty;

        static RadiumCornerHoverImageButton()
        {
            // Both images default to the same packed resource, and a default value held in
            // metadata is one object shared by every instance that does not set its own.
            UnhoverImageProperty = DependencyProperty.Register("UnhoverImage", typeof(System.Windows.Media.ImageSource), typeof(RadiumCornerHoverImageButton),
                new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Wallpaper;component/Images/动漫@2x.png"))));
            HoverImageProperty = DependencyProperty.Register("HoverImage", typeof(System.Windows.Media.ImageSource), typeof(RadiumCornerHoverImageButton),
                new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Wallpaper;component/Images/动漫@2x.png"))));

            // The subclass overrides the key again, so it needs a theme style of its own and does
            // not pick up the base class's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RadiumCornerHoverImageButton), new FrameworkPropertyMetadata(typeof(RadiumCornerHoverImageButton)));
        }

        public System.Windows.Media.ImageSource UnhoverImage
        {
            get { return (System.Windows.Media.ImageSource)GetValue(UnhoverImageProperty); }
            set { SetValue(UnhoverImageProperty, value); }
        }

        public System.Windows.Media.ImageSource HoverImage
        {
            get { return (System.Windows.Media.ImageSource)GetValue(HoverImageProperty); }
            set { SetValue(HoverImageProperty, value); }
        }
    }
}
