/*
 * Hover zoom for the home icons. Each call builds a new ScaleTransform that starts at the icon's
 * current scale and animates both axes to the target over 200 ms; the caller installs it as the
 * icon's RenderTransform.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DMSkin.CloudMusic.ImageCommon
{
    /// <summary>
    /// 首页图标悬浮动效
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 放大：返回一个从当前比例放大到 1.1 的缩放变换
        /// </summary>
        public static ScaleTransform ImageAmplifier(Image image)
        {
            return Animate(image, 1.1);
        }

        /// <summary>
        /// 缩小：返回一个从当前比例恢复到 1 的缩放变换
        /// </summary>
        public static ScaleTransform ImageShrink(Image image)
        {
            return Animate(image, 1.0);
        }

        private static ScaleTransform Animate(Image image, double to)
        {
            // Starting from the scale now shown keeps a quick enter/leave from jumping.
            ScaleTransform current = image.RenderTransform as ScaleTransform;
            // Example: if the mouse leaves while the icon is at 1.05 on its way up, the new
            // animation runs from 1.05 down to 1.0. An icon whose RenderTransform is not a
            // ScaleTransform starts from 1.0.
            double from = current != null ? current.ScaleX : 1.0;
            ScaleTransform scale = new ScaleTransform(from, from);
            DoubleAnimation animation = new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(200));
            // One DoubleAnimation drives both axes so the icon keeps its proportions.
            scale.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
            scale.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
            return scale;
        }
    }
}
