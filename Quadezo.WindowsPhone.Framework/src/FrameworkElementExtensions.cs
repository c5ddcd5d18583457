using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using System.Linq;

namespace Quadezo.WindowsPhone.Framework
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Find the parent element of the stop condition is met
        /// </summary>
        /// <param name="child"></param>
        /// <param name="StopCondition"></param>
        /// <returns></returns>
        public static FrameworkElement FindAcenstor(this FrameworkElement child, Func<FrameworkElement, bool> StopCondition = null)
        {
            if (VisualTreeHelper.GetParent(child) is FrameworkElement)
            {
                var parent = VisualTreeHelper.GetParent(child) as FrameworkElement;

                if (StopCondition != null)
                {
                    if (StopCondition(parent))
                        return parent;
                    else
                        return parent.FindAcenstor(StopCondition);
                }
                else
                {
                    return parent.FindAcenstor();
                }
            }

            return child;
        }

        // IsTouching
        public static bool IsTouching(this FrameworkElement element, Vector2 vector)
        {
            // Only meaningful for elements placed on a Canvas with explicit Width and Height;
            // unset values are NaN and no point ever matches.
            double p_left = System.Windows.Controls.Canvas.GetLeft(element);
            double p_top = System.Windows.Controls.Canvas.GetTop(element);


            double p_right = p_left + element.Width;
            double p_bottom = p_top + element.Height;
            

            // Bounds are exclusive, so a touch exactly on an edge does not count.
            if (vector.X < p_right
                && vector.X > p_left
                && vector.Y < p_bottom
                && vector.Y > p_top)
            {
                return true;
            }

            return false;
        }

        // Monitor Touch
        /// <summary>
        /// delegate that runs each frame available on silverlight
        /// </summary>
        /// <param name="fe"></param>
        /// <param name="Touched"></param>
        public static void MonitorTouch(
            this FrameworkElement fe, Action<TouchType> Touched)
        {
            EventHandler handler = null;

            // element touch detector information
            // touching - detection flag
            // touch_location - location in coordinates of current touch
            // element - element to detect touches
            // touched - delegate called for touch(empty argument)
            bool? touching = null;
            FrameworkElement element = fe;
            TouchLocation? touch_location = null;

            // attach handler to rendering event
            handler = ((a, b) =>
            {
                TouchCollection touches = TouchPanel.GetState();

                // touching any positions on screen
                if (touches.Count > 0)
                {
                    // recently touched
                    if (touching == true)
                    {
                        // obtain current touch
                        TouchLocation loc = touches.Where(
                                delegate(TouchLocation tl)
                                {
                                    return tl.Id == touch_location.Value.Id;
                                }).FirstOrDefault();

                        // no current touch
                        if (loc.Id == 0)
                        {
                            // reset detection
                            touching = null;

                            // call delegate
                            Touched(TouchType.TouchUp);
                        }
                    }

                    // loop through current touch positions
                    foreach (TouchLocation loc in touches)
                    {
                        if (element.IsTouching(loc.Position))
                        {
                            // The first touch that enters the element becomes the tracked one;
                            // while tracking, other touches inside are ignored.
                            if (touching == null || touching == false)
                            {
                                touch_location = loc;

                                touching = true;
                                Touched(TouchType.TouchIn);
                            }
                        }
                        else
                        {
                            if (touching == true)
                            {
                                // Only the tracked touch moving out ends tracking; other touches
                                // outside the element are ignored.
                                if (loc.Id == touch_location.Value.Id)
                                {
                                    touching = null;
                                    Touched(TouchType.TouchOut);
                                }
                            }
                        }
                    }
                }
                // NOT touching any positions - but recently was
                else if (touching == true)
                {
                    touching = null;
                    Touched(TouchType.TouchUp);
                }
            });

            CompositionTarget.Rendering += handler;
            // Unloading the element unhooks the handler, and loading it again hooks it once more.
            fe.Unloaded += (a, b) => CompositionTarget.Rendering -= handler;
            fe.Loaded += (a, b) => { CompositionTarget.Rendering -= handler; CompositionTarget.Rendering += handler; };
        }

        /// <summary>
        /// Same Canvas-based bounds that IsTouching tests, as a Rect.
        /// </summary>
        public static Rect GetBounds(this FrameworkElement element)
        {
            double p_left = System.Windows.Controls.Canvas.GetLeft(element);
            double p_top = System.Windows.Controls.Canvas.GetTop(element);

            return new Rect(p_left, p_top, element.Width, element.Height);
        }
    }
    public enum TouchType { TouchIn, TouchOut, TouchUp }
}
