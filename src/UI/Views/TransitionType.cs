/*
 * Lists page transition kinds: fade, flip, scale, four slide directions and two iOS slides.
 */
namespace VistingDoctor.UI.Views
{
    public enum TransitionType
    {
        Fade,
        Flip,
        Scale,
        SlideFromLeft,
        SlideFromRight,
        SlideFromTop,
        SlideFromBottom,
        SlideFromLeftIOS,
        SlideFromRightIOS
    }
}
