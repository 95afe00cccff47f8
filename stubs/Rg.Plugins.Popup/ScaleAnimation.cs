// Stands in for Rg.Plugins.Popup's popup animations (IPopupAnimation, ScaleAnimation, MoveAnimationOptions).
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation
    {
        Task Appearing(View content, PopupPage page);
        Task Disappearing(View content, PopupPage page);
    }

    /// <summary>Where the content comes from (In) or goes to (Out); Center means it does not move.</summary>
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>Scales the content from ScaleIn to full size on opening and to ScaleOut on closing.</summary>
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Center;
        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Center;
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.SinOut;
        public Easing EasingOut { get; set; } = Easing.SinIn;
        /// <summary>Fades the whole page (the dimmed background) in and out with the content.</summary>
        public bool HasBackgroundAnimation { get; set; } = true;

        public async Task Appearing(View content, PopupPage page)
        {
            if (HasBackgroundAnimation)
                page.Opacity = 0;
            if (content != null)
            {
                content.Scale = ScaleIn;
                (content.TranslationX, content.TranslationY) = Offset(PositionIn, page);
            }
            try
            {
                await Task.WhenAll(
                    HasBackgroundAnimation ? page.FadeTo(1, DurationIn, EasingIn) : Task.CompletedTask,
                    content != null ? content.ScaleTo(1, DurationIn, EasingIn) : Task.CompletedTask,
                    content != null ? content.TranslateTo(0, 0, DurationIn, EasingIn) : Task.CompletedTask);
            }
            catch (InvalidOperationException)
            {
                // No platform ticker (Forms not initialised): show the popup without animating.
            }
            Reset(content, page);
        }

        public async Task Disappearing(View content, PopupPage page)
        {
            var (x, y) = Offset(PositionOut, page);
            try
            {
                await Task.WhenAll(
                    HasBackgroundAnimation ? page.FadeTo(0, DurationOut, EasingOut) : Task.CompletedTask,
                    content != null ? content.ScaleTo(ScaleOut, DurationOut, EasingOut) : Task.CompletedTask,
                    content != null ? content.TranslateTo(x, y, DurationOut, EasingOut) : Task.CompletedTask);
            }
            catch (InvalidOperationException)
            {
                // No platform ticker: close without animating.
            }
            // Back to rest so the same page can be opened again.
            Reset(content, page);
        }

        static (double, double) Offset(MoveAnimationOptions position, Page page)
        {
            switch (position)
            {
                case MoveAnimationOptions.Left: return (-page.Width, 0);
                case MoveAnimationOptions.Right: return (page.Width, 0);
                case MoveAnimationOptions.Top: return (0, -page.Height);
                case MoveAnimationOptions.Bottom: return (0, page.Height);
                default: return (0, 0);
            }
        }

        static void Reset(View content, Page page)
        {
            page.Opacity = 1;
            if (content == null)
                return;
            content.Scale = 1;
            content.TranslationX = content.TranslationY = 0;
        }
    }
}
