/*
 * Draws an indicator light as a circle or a rectangle that flips between a pressed and an
 * unpressed colour on each click, with a text label and an optional tooltip describing a variable.
 * Each visual dependency property sends its changes through one static callback, which copies the
 * new value onto the matching drawn elements, chosen by property name. Size, stroke and both
 * colours are kept in step on the two shapes. LightShape decides which shape is visible, and
 * UpdateClickState paints that shape for the IsPressed state. The tooltip needs an enclosing
 * PageView to look up the variable's ID and comment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObsaTix.Utility;
using ObsaTix.View;
using System;
using System.Text;

namespace ObsaTix.Control
{
    /// <summary>
    /// 指示灯2的逻辑
    /// </summary>
    public partial class DispLedGreenEx
    {
       
        /// <summary>
        /// 变量ID
        /// </summary>
        public string VariableId
        {
            get { return (string)GetValue(VariableIdProperty); }
            set
            {
                SetValue(VariableIdProperty, value);
                // The tooltip is rebuilt on each set through this wrapper. The registered callback
                // has no branch for VariableId, and a value set through SetValue directly skips
                // this setter, so OnLoaded rebuilds the tooltip as well.
                InitialTooltip();
            }
        }

        private static readonly DependencyProperty VariableIdProperty =
            DependencyProperty.Register("VariableId", typeof (string), typeof (DispLedGreenEx),
                new UIPropertyMetadata(string.Empty, DependencyPropertyChangedFunc));

        /// <summary>
        /// 按下时的背景颜色
        /// </summary>
        public Color PressedBackgroundColor
        {
            get { return (Color)GetValue(PressedBackgroundColorProperty); }
            set { SetValue(PressedBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Lime by default; the callback repaints both shapes with whichever colour matches
        /// IsPressed, so this colour only shows while the light is pressed.
        /// </summary>
        private static readonly DependencyProperty PressedBackgroundColorProperty =
            DependencyProperty.Register("PressedBackgroundColor", typeof(Color), typeof(DispLedGreenEx),
            new UIPropertyMetadata(Colors.Lime, DependencyPropertyChangedFunc));

        /// <summary>
        /// 未按下时的背景颜色
        /// </summary>
        public Color UnPressedBackgroundColor
        {
            get { return (Color)GetValue(UnPressedBackgroundColorProperty); }
            set { SetValue(UnPressedBackgroundColorProperty, value); }
        }


        /// <summary>
        /// LightGray by default, the colour of a new, unpressed light.
        /// </summary>
        private static readonly DependencyProperty UnPressedBackgroundColorProperty =
            DependencyProperty.Register("UnPressedBackgroundColor", typeof(Color), typeof(DispLedGreenEx),
            new UIPropertyMetadata(Colors.LightGray, DependencyPropertyChangedFunc));

        /// <summary>
        /// 提示消息，将会添加到Tootip中
        /// </summary>
        public string ToolTipMessage
        {
            get { return (string)GetValue(ToolTipMsgProperty); }
            set { SetValue(ToolTipMsgProperty, value); }
        }


        /// <summary>
        /// Registered without a change callback, so a new message appears only the next time the
        /// tooltip is built, on load or when VariableId is set through its wrapper.
        /// </summary>
        public static readonly DependencyProperty ToolTipMsgProperty =
            DependencyProperty.Register("ToolTipMessage", typeof(string), typeof(DispLedGreenEx), new FrameworkPropertyMetadata());

        /// <summary>
        /// 边的颜色
        /// </summary>
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }


        /// <summary>
        /// Black by default; it is applied to the stroke of both shapes.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty =
            DependencyProperty.Register("BorderColor", typeof(Color), typeof(DispLedGreenEx),
            new UIPropertyMetadata(Colors.Black, DependencyPropertyChangedFunc));

        /// <summary>
        /// 边线的宽度
        /// </summary>
        public double BorderStrokeThickness
        {
            get { return (double)GetValue(BorderStrokeThicknessProperty); }
            set { SetValue(BorderStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// 0.8 by default; it is copied to the StrokeThickness of both shapes.
        /// </summary>
        public static readonly DependencyProperty BorderStrokeThicknessProperty =
            DependencyProperty.Register("BorderStrokeThickness", typeof(double), typeof(DispLedGreenEx),
            new UIPropertyMetadata(0.8, DependencyPropertyChangedFunc));

        /// <summary>
        /// 灯的宽度
        /// </summary>
        public double LightWidth
        {
            get { return (double)GetValue(LightWidthProperty); }
            set { SetValue(LightWidthProperty, value); }
        }

        /// <summary>
        /// Both shapes get the same width and height, so switching LightShape keeps the light's
        /// size; the default is 20 by 20.
        /// </summary>
        public static readonly DependencyProperty LightWidthProperty =
            DependencyProperty.Register("LightWidth", typeof(double), typeof(DispLedGreenEx),
            new UIPropertyMetadata(20.0, DependencyPropertyChangedFunc));

        /// <summary>
        /// 灯的高度
        /// </summary>
        public double LightHeight
        {
            get { return (double)GetValue(LightHeightProperty); }
            set { SetValue(LightHeightProperty, value); }
        }

        public static readonly DependencyProperty LightHeightProperty =
            DependencyProperty.Register("LightHeight", typeof(double), typeof(DispLedGreenEx),
            new UIPropertyMetadata(20.0, DependencyPropertyChangedFunc));

        /// <summary>
        /// 灯是方形还是圆形
        /// </summary>
        public LightType LightShape
        {
            get { return (LightType)GetValue(LightShapeProperty); }
            set { SetValue(LightShapeProperty, value); }
        }

        /// <summary>
        /// Switching shape shows the chosen shape and repaints it for the current press state.
        /// </summary>
        public static readonly DependencyProperty LightShapeProperty =
            DependencyProperty.Register("LightShape", typeof(LightType), typeof(DispLedGreenEx),
            new UIPropertyMetadata(LightType.CIRCLE, DependencyPropertyChangedFunc));

        /// <summary>
        /// 显示内容的字体大小
        /// </summary>
        public double TextFontSize
        {
            get { return (double)GetValue(TextFontSizeProperty); }
            set { SetValue(TextFontSizeProperty, value); }
        }

        /// <summary>
        /// Applied to contentText's FontSize; 8 by default.
        /// </summary>
        public static readonly DependencyProperty TextFontSizeProperty =
            DependencyProperty.Register("TextFontSize", typeof(double), typeof(DispLedGreenEx),
            new UIPropertyMetadata(8.0, DependencyPropertyChangedFunc));

        /// <summary>
        /// 控件显示的文本内容
        /// </summary>
        public string TextContent
        {
            get { return (string)GetValue(TextContentProperty); }
            set { SetValue(TextContentProperty, value); }
        }

        /// <summary>
        /// The default is a check mark; each new text is copied into contentText.
        /// </summary>
        public static readonly DependencyProperty TextContentProperty =
            DependencyProperty.Register("TextContent", typeof(string), typeof(DispLedGreenEx),
            new UIPropertyMetadata("✔", DependencyPropertyChangedFunc));

        /// <summary>
        /// 文本内容的颜色
        /// </summary>
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Black by default; it is painted as contentText's foreground.
        /// </summary>
        public static readonly DependencyProperty TextColorProperty =
            DependencyProperty.Register("TextColor", typeof(Color), typeof(DispLedGreenEx),
            new UIPropertyMetadata(Colors.Black, DependencyPropertyChangedFunc));

        /// <summary>
        /// 是否在Tooltip中显示提示信息，默认值是显示
        /// </summary>
        public bool IsShowToolTip
        {
            get { return (bool)GetValue(IsShowToolTipProperty); }
            set { SetValue(IsShowToolTipProperty, value); }
        }

        /// <summary>
        /// Also registered without a callback and read only while the tooltip is built, so turning
        /// it off later doesn't remove a tooltip already set.
        /// </summary>
        public static readonly DependencyProperty IsShowToolTipProperty =
            DependencyProperty.Register("IsShowToolTip", typeof(bool), typeof(DispLedGreenEx), new UIPropertyMetadata(true));

        /// <summary>
        /// 控件按下状态
        /// </summary>
        public bool IsPressed
        {
            get { return (bool)GetValue(IsPressedProperty); }
            set { SetValue(IsPressedProperty, value); }
        }

        /// <summary>
        /// false by default; each change calls UpdateClickState, and each click flips it.
        /// </summary>
        private static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.Register("IsPressed", typeof(bool), typeof(DispLedGreenEx),
            new UIPropertyMetadata(false, DependencyPropertyChangedFunc));

        /// <summary>
        /// 灯的种类
        /// </summary>
        public enum LightType
        {
           /// <summary>
            /// 圆形
            /// </summary>
           CIRCLE,
           /// <summary>
           /// 矩形
           /// </summary>
           RECTANGLE
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DispLedGreenEx()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 数据依赖属性发生变化后的调用函数
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void DependencyPropertyChangedFunc(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is the control whose property changed; anything else is ignored. WPF calls this
            // only when a value actually changes, so the defaults registered above are not copied
            // onto the shapes here.
            DispLedGreenEx led = d as DispLedGreenEx;
            if (led == null)
            {
                return;
            }

            // Either colour repaints both shapes with the colour of the current press state.
            if (e.Property.Name == "UnPressedBackgroundColor" || e.Property.Name == "PressedBackgroundColor")
            {
                // Example: with IsPressed false, setting PressedBackgroundColor to Red still
                // paints both shapes with the unpressed LightGray.
                Color fill = led.IsPressed ? led.PressedBackgroundColor : led.UnPressedBackgroundColor;
                led.LedControl.Fill = new SolidColorBrush(fill);
                led.LedRectangle.Fill = new SolidColorBrush(fill);

            }
            else if (e.Property.Name == "BorderColor")
            {
                led.LedControl.Stroke = new SolidColorBrush(led.BorderColor);
                led.LedRectangle.Stroke = new SolidColorBrush(led.BorderColor);
            }
            else if (e.Property.Name == "BorderStrokeThickness")
            {
                led.LedControl.StrokeThickness = (double)e.NewValue;
                led.LedRectangle.StrokeThickness = (double)e.NewValue;
            }
            else if (e.Property.Name == "LightWidth")
            {
                led.LedControl.Width = (double)e.NewValue;
                led.LedRectangle.Width = (double)e.NewValue;
            }
            else if (e.Property.Name == "LightHeight")
            {
                led.LedControl.Height = (double)e.NewValue;
                led.LedRectangle.Height = (double)e.NewValue;
            }
            else if (e.Property.Name == "LightShape")
            {
                // Only the chosen shape is shown; the other is collapsed and takes no layout
                // space.
                switch (led.LightShape)
                {
                    case LightType.CIRCLE:
                        led.LedRectangle.Visibility = Visibility.Collapsed;
                        led.LedControl.Visibility = Visibility.Visible;
                        break;
                    case LightType.RECTANGLE:
                        led.LedRectangle.Visibility = Visibility.Visible;
                        led.LedControl.Visibility = Visibility.Collapsed;
                        break;
                }
                // UpdateClickState paints only the visible shape, so the shape just shown may
                // still hold the fill from before it was hidden, and it is repainted here.
                led.UpdateClickState(led.IsPressed);
            }
            else if (e.Property.Name == "TextFontSize")
            {
                led.contentText.FontSize = (double)e.NewValue;
            }
            else if (e.Property.Name == "TextContent")
            {
                led.contentText.Text = (string)e.NewValue;
            }
            else if (e.Property.Name == "TextColor")
            {
                led.contentText.Foreground = new SolidColorBrush(led.TextColor);
            }
            else if (e.Property.Name == "IsPressed")
            {
                // e.NewValue is the new press state, the same value IsPressed now returns.
                led.UpdateClickState((bool)e.NewValue);
            }
        }
        /// <summary>
        /// 初始化提示信息
        /// </summary>
        private void InitialTooltip()
        {
            // There is nothing to show when there is neither a variable nor a message.
            if (string.IsNullOrEmpty(VariableId) && string.IsNullOrEmpty(ToolTipMessage))
            {
                return;
            }

            try
            {
                // Without a PageView ancestor no tooltip is set, even when only ToolTipMessage is
                // given.
                var pageView = Helper.FindVisualParent<PageView>(this);

                if (pageView != null)
                {
                    var strMessage = new StringBuilder();

                    if (!string.IsNullOrEmpty(this.VariableId))
                    {
                        var varObj = pageView.GetVarObj(this.VariableId);
                        if (varObj != null)
                        {
                            // Example: a variable with ID V1 and comment Pump on, plus the message
                            // Run, gives three lines: V1, Pump on, Run.
                            strMessage.Append(varObj.ID);
                            strMessage.Append(Environment.NewLine);
                            strMessage.Append(varObj.Comment);
                        }
                    }

                    if (!string.IsNullOrEmpty(this.ToolTipMessage))
                    {
                        // The message starts on a new line after the variable text, if any.
                        if (strMessage.Length > 0)
                        {
                            strMessage.Append(Environment.NewLine);
                        }
                        strMessage.Append(this.ToolTipMessage);
                    }

                    // With IsShowToolTip false, any earlier tooltip is left in place rather than
                    // cleared.
                    if (IsShowToolTip && strMessage.Length > 0)
                    {
                        this.ToolTip = strMessage.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                // Lookup failures are written to the console and leave the tooltip as it was.
                Console.WriteLine(e.Message);
            }
         
        }
        /// <summary>
        /// 加载完成后的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // At load time the control sits in the visual tree, so the PageView lookup can succeed
            // even if VariableId was set before the control was attached.
            InitialTooltip();
        }

        private void OnMouseClick(object sender, RoutedEventArgs e)
        {
            // Each click flips the pressed state, and the IsPressed callback then repaints the
            // light.
            IsPressed = !IsPressed;
        }
        /// <summary>
        /// 更改控件按下与未按下时的显示状态
        /// </summary>
        /// <param name="isPressed"></param>
        private void UpdateClickState(bool isPressed)
        {
            // Only the visible shape is repainted; a shape switch repaints the shape it shows.
            switch (LightShape)
            {
                case DispLedGreenEx.LightType.CIRCLE:
                    // Example: with the default colours, a pressed light shows a Lime circle and
                    // an unpressed one a LightGray circle.
                    LedControl.Fill = new SolidColorBrush(isPressed ? PressedBackgroundColor : UnPressedBackgroundColor);
                    break;
                case DispLedGreenEx.LightType.RECTANGLE:
                    LedRectangle.Fill = new SolidColorBrush(isPressed ? PressedBackgroundColor : UnPressedBackgroundColor);
                    break;
            }
        }
    }
}
