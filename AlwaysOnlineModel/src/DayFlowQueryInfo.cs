/*
 * Data contracts for daily and monthly traffic query replies; MonthFlowQueryInfo can also draw its
 * list of daily FlowInfo entries as a filled area chart on a WPF Canvas. DrawCurveGroup sizes a
 * plot area from the canvas, takes the largest parsed flowSize and a zero floor, and lets
 * ResetMaxMin and GetStepUnit round them into YMaxValue, YMinValue and YMarkCount.
 * DrawPlaneCurveMark and DrawCurve read those three values, so they must be set first. The curve
 * goes into an inner canvas whose mouse handlers move a shared vertical guide line and show the
 * LightPointControl markers near the cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media;

namespace AlwaysOnline.Model
{
    /// <summary>
    /// 流量统计查询接口实体对象
    /// </summary>
    [DataContract]
    public class DayFlowQueryInfo
    {
        /// <summary>
        ///  0000000：查询成功
        ///  0000001：必传参数iccid或者nacid为空，查询失败
        ///  0000002：入参数的id未存在或者解析出错，查询失败
        /// </summary>
        [DataMember(Order = 1, Name = "retCode")]
        public string retCode { get; set; }

        /// <summary>
        /// 手机盒子ID
        /// </summary>
        [DataMember(Order = 2, Name = "iccid")]
        public string iccid { get; set; }

        /// <summary>
        /// 流量统计信息
        /// </summary>
        [DataMember(Order = 3, Name = "flowInfo")]
        public FlowInfo flowInfo { get; set; }
    }
    /// <summary>
    /// 月流量统计查询接口实体对象
    /// </summary>
    [DataContract]
    public class MonthFlowQueryInfo
    {
        /// <summary>
        /// These fields are not marked DataMember, so the data contract serializer ignores them.
        /// _line is the hover guide shared by DrawCurveGroup and both mouse handlers.
        /// </summary>
        private Canvas _canvas;
        private Line _line;
        /// <summary>
        ///  0000000：查询成功
        ///  0000001：必传参数iccid或者nacid为空，查询失败
        ///  0000002：入参数的id未存在或者解析出错，查询失败
        /// </summary>
        [DataMember(Order = 1, Name = "retCode")]
        public string retCode { get; set; }

        /// <summary>
        /// 手机盒子ID
        /// </summary>
        [DataMember(Order = 2, Name = "iccid")]
        public string iccid { get; set; }

        /// <summary>
        /// 流量统计信息
        /// </summary>
        [DataMember(Name = "flowInfo")]
        public ObservableCollection<FlowInfo> flowInfo { get; set; }


        #region  流量趋势 折线图
        /// <summary>
        /// Clears and redraws the whole chart. It reads ActualWidth and ActualHeight, so the canvas
        /// must already be laid out; otherwise xw and yh come out negative. An empty flowInfo makes
        /// GetMaxValue throw before anything is drawn.
        /// </summary>
        public void DrawCurveGroup(Canvas canvas)
        {
            _canvas = canvas;
            // Clearing removes the previous inner canvas from the tree, so an earlier chart and
            // its hover area stop receiving input and repeated calls do not stack charts.
            canvas.Children.Clear();

            // Margins are 30 on the left for value labels, 10 on the right, 30 above and 50 below
            // for date labels. For a 400 by 280 canvas, xw is 360, yh is 200 and the baseline yb
            // sits at 230.
            double xs = 30;
            double xw = canvas.ActualWidth - xs - 10;
            double yh = canvas.ActualHeight - 50 - 30;
            double yb = canvas.ActualHeight - 50;
            Point pStart = new System.Windows.Point(xs, yb);
            Point pXAxisPoint = pStart;

            double maxQty = GetMaxValue();
            double minQty = GetMinValue();

            int markCount = 0;
            // Rounds max and min to bounds that suit a grid and counts the grid steps. The results
            // are stored in the Y properties, which the grid and curve drawing below read.
            ResetMaxMin(ref maxQty, ref minQty, ref markCount);
            YMaxValue = maxQty;
            YMinValue = minQty;
            YMarkCount = markCount;
            //网格
            DrawPlaneCurveMark(canvas, "#edf3ff", 0, pXAxisPoint, pStart, xw, yh);
            //轴线
            DrawPlaneCurveAxis(canvas, "#edf3ff", -1, pXAxisPoint, pStart, xw, yh);

            // The inner canvas covers exactly the plot area: left 30 and top yb minus yh, which
            // always works out to 30. The curve can therefore use local coordinates from 0 to xw
            // and 0 to yh.
            Canvas lineCanvas = new Canvas();
            lineCanvas.ClipToBounds = true;
            lineCanvas.Width = xw;
            lineCanvas.Height = yh;
            Canvas.SetLeft(lineCanvas, pStart.X);
            Canvas.SetTop(lineCanvas, pStart.Y - yh);
            canvas.Children.Add(lineCanvas);
            DrawCurve(lineCanvas, xw, yh);
            //线
            _line = new Line();
            // The guide line spans the full plot height and starts hidden; mouseMove shows it and
            // moves it to the cursor's X.
            _line.Stroke =new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42c7fd"));
            _line.Y1 = 0;
            _line.Y2 = yh;
            _line.StrokeThickness = 0.5;
            _line.Visibility = System.Windows.Visibility.Collapsed;
            if (_line.Parent != null)
            {
                Canvas tempCanvas = _line.Parent as Canvas;
                if (tempCanvas != null)
                {
                    tempCanvas.Children.Remove(_line);
                }
            }
            lineCanvas.Children.Add(_line);
            Canvas.SetLeft(_line, 0);

            // A transparent background, unlike a null one, makes the whole inner canvas
            // hit-testable, so mouse moves register between and below the curve and not only over
            // drawn shapes.
            lineCanvas.Background = System.Windows.Media.Brushes.Transparent;
            lineCanvas.PreviewMouseMove += mouseMove;
            lineCanvas.MouseLeave += mouseLeave;
        } 
        #endregion

        #region 鼠标事件
        /// <summary>
        /// Positions come relative to the inner canvas, the same space as DrawCurve's points and
        /// each marker's X. A marker shows only within 3 pixels of the cursor: with points 12
        /// pixels apart at most one shows, while with spacing under 6 neighbours can show together.
        /// </summary>
        void mouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point point = e.GetPosition(sender as Canvas);
            _line.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetLeft(_line, point.X);
            foreach (var item in (sender as Canvas).Children)
            {
                LightPointControl control = item as LightPointControl;
                if (control != null)
                {
                    if (Math.Abs(point.X - control.X) < 3)
                    {
                        control.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        control.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
        /// <summary>
        /// Hides the guide and every marker when the pointer leaves the plot area.
        /// </summary>
        void mouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _line.Visibility = System.Windows.Visibility.Collapsed;
            foreach (var item in (sender as Canvas).Children)
            {
                LightPointControl control = item as LightPointControl;
                if (control != null)
                {
                    control.Visibility = Visibility.Collapsed;
                }
            }
        } 
        #endregion

    
        #region 原折线图
        /// <summary>
        /// Builds two polylines that share one PointCollection: a translucent blue layer, with a
        /// gradient layer at 0.3 opacity drawn over it. Points are added after both shapes are
        /// attached, and because the collection is shared, both show the same outline.
        /// </summary>
        internal void DrawCurve(Canvas canvas, double xw, double yh)
        {
            Polyline polylineBack = new Polyline();//先画一条透明背景
            Polyline polyline = new Polyline();

            PointCollection pointCollection = new PointCollection();

            polylineBack.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4a3fcafd"));
            polylineBack.StrokeThickness = 1;
            polylineBack.Points = pointCollection;
            polylineBack.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4a3fcafd"));
            canvas.Children.Add(polylineBack);

            #region 线颜色 渐变色
            // The stroke is fully transparent, so this layer adds only its gradient fill.
            polyline.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00000000"));
            polyline.StrokeThickness = 1;
            polyline.Points = pointCollection;

            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            // Start and end share X, so the gradient runs straight down the shape's bounds. It
            // goes from clear at the top, through light blue in the middle, to a darker blue at
            // the bottom.
            linearGradientBrush.StartPoint = new System.Windows.Point(1, 0);
            linearGradientBrush.EndPoint = new System.Windows.Point(1, 1);


            GradientStop startStop = new GradientStop();
            startStop.Offset = 0.0;
            startStop.Color = (Color)ColorConverter.ConvertFromString("#00ffffff");

            GradientStop middleStop = new GradientStop();
            middleStop.Offset = 0.5;
            middleStop.Color = (Color)ColorConverter.ConvertFromString("#42c7fd");

            GradientStop endStop = new GradientStop();
            endStop.Offset = 1.0;
            endStop.Color = (Color)ColorConverter.ConvertFromString("#307afc");

            linearGradientBrush.GradientStops.Add(startStop);
            linearGradientBrush.GradientStops.Add(middleStop);
            linearGradientBrush.GradientStops.Add(endStop);

            polyline.Fill = linearGradientBrush;

            #endregion

            polyline.Opacity = 0.3;
            canvas.Children.Add(polyline);

            // The outline starts at the bottom-left corner and, after the last data point, drops
            // back to the baseline, so the filled shape covers the area under the curve.
            pointCollection.Add(new Point(0, yh));
            for (int j = 0; j < flowInfo.Count; j++)
            {
                // Maps a value onto the inner canvas with YMinValue at the bottom. With yh 200,
                // min 0, max 100 and flowSize 93, y is 200 minus 186, which is 14. Because
                // ResetMaxMin raises max when it equals min, a flat month does not divide by zero
                // here.
                double y =yh - (double.Parse(flowInfo[j].flowSize) - YMinValue) * yh / (YMaxValue - YMinValue);
                if (y < 0)//y小于零是控制台直接输出
                {
                    System.Console.Write(y.ToString());
                }

                Point pCP = new Point();
                // x reduces to xw times j over the count, so points are spread evenly from 0 and
                // the last one stops one step short of xw. With xw 360 and 30 entries, j 10 lands
                // at 120 and j 29 at 348.
                double xStepLen = xw / flowInfo.Count;
                double x =xw * (xStepLen * j) / (xStepLen * flowInfo.Count);
                pCP.X = x;//均分横坐标
                pCP.Y = y;//纵坐标以最小值为0 求出当前值与最小值的差值占纵向跨度的百分比乘以纵向长度
                // Each point gets a hidden marker, offset 27 left and 35 up from the point,
                // showing the raw flowSize text. Its X records the point's position for the hover
                // test in mouseMove.
                LightPointControl lightPointControl = new LightPointControl();
                lightPointControl.Visibility = Visibility.Collapsed;
                canvas.Children.Add(lightPointControl);
                Canvas.SetLeft(lightPointControl, pCP.X - 27);
                Canvas.SetTop(lightPointControl, pCP.Y - 35);
                lightPointControl.X = pCP.X;
                lightPointControl.txt.Text = flowInfo[j].flowSize;
                pointCollection.Add(pCP);
                // This is the same canvas DrawCurveGroup set to clip, so once flowInfo has any
                // entry, clipping is off and markers near the edges can paint outside the plot
                // area.
                canvas.ClipToBounds = false;
                if (j == flowInfo.Count - 1)
                {
                    pointCollection.Add(new Point(pCP.X, yh));//最后一个点默认最小值 与首点对称
                }
            }
        } 
        #endregion

        #region 网格
        /// <summary>
        /// Scale state written by DrawCurveGroup from ResetMaxMin's results and read by
        /// DrawPlaneCurveMark and DrawCurve. These properties are public, so the chosen range stays
        /// readable after drawing.
        /// </summary>
        double m_YMaxValue;
        public double YMaxValue { get { return m_YMaxValue; } set { m_YMaxValue = value; } }
        double m_YMinValue;
        public double YMinValue { get { return m_YMinValue; } set { m_YMinValue = value; } }
        int m_YMarkCount;
        public int YMarkCount { get { return m_YMarkCount; } set { m_YMarkCount = value; } }

        internal void DrawPlaneCurveAxis(Canvas canvas, string color, double offset, Point pXStart, Point pYStart, double xw, double yh)
        {
            PathGeometry pathGeometry = new PathGeometry();
            Path path = new Path();
            path.StrokeThickness = 1;
            path.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            path.Data = pathGeometry;
            canvas.Children.Add(path);
        }
        /// <summary>
        /// Draws the date labels under the baseline and the horizontal grid with its value labels.
        /// The x positions use the same spacing as DrawCurve, xw divided by the count, shifted by
        /// pXStart.X, which matches the inner canvas's left edge.
        /// </summary>
        internal void DrawPlaneCurveMark(Canvas canvas, string color, double offset, Point pXStart, Point pYStart, double xw, double yh)
        {
            PathGeometry pathGeometry = new PathGeometry();

            double xStepLen = xw / flowInfo.Count;
            int lastMonth = 0;
            for (int i = 0; i < flowInfo.Count; i++)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7c99d6"));
                textBlock.FontSize = 8;
                // A day-of-month label sits under each point, 4 pixels left of it and 6 below the
                // baseline; datePoint must parse with DateTime.Parse.
                textBlock.Text = DateTime.Parse(flowInfo[i].datePoint).ToString("dd");
                Canvas.SetLeft(textBlock, pXStart.X + (xStepLen * i) - 4);
                Canvas.SetTop(textBlock, pXStart.Y + 6);
                canvas.Children.Add(textBlock);
                // A year/month label goes one row lower at the first point and wherever the month
                // number changes. For entries on the 30th, 31st and 1st, labels appear at index 0
                // and index 2.
                if (i == 0)
                {
                    TextBlock textBlockM = new TextBlock();
                    textBlockM.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7c99d6"));
                    textBlockM.FontSize = 10;
                    textBlockM.Text = DateTime.Parse(flowInfo[i].datePoint).ToString("yyyy/MM");
                    Canvas.SetLeft(textBlockM, pXStart.X + (xStepLen * i) - 4);
                    Canvas.SetTop(textBlockM, pXStart.Y + 6 + 15);
                    canvas.Children.Add(textBlockM);
                    lastMonth = DateTime.Parse(flowInfo[i].datePoint).Month;
                }
                else
                {
                    if (DateTime.Parse(flowInfo[i].datePoint).Month != lastMonth)
                    {
                        TextBlock textBlockM = new TextBlock();
                        textBlockM.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7c99d6"));
                        textBlockM.FontSize = 10;
                        textBlockM.Text = DateTime.Parse(flowInfo[i].datePoint).ToString("yyyy/MM");
                        Canvas.SetLeft(textBlockM, pXStart.X + (xStepLen * i) - 4);
                        Canvas.SetTop(textBlockM, pXStart.Y + 6 + 15);
                        canvas.Children.Add(textBlockM);
                        lastMonth = DateTime.Parse(flowInfo[i].datePoint).Month;
                    }
                }
            }
            // Splits the plot height and the value range into YMarkCount equal steps and draws one
            // more line than steps, so both the baseline and the top are ruled. With yh 200, a
            // count of 5 and a range of 0 to 100, lines lie 40 apart, labelled 0, 20 and so on up
            // to 100.
            double yStepLen = yh / YMarkCount;
            double yValStepLen = (YMaxValue - YMinValue) / YMarkCount;
            for (int i = 0; i < YMarkCount + 1; i++)
            {
                LineGeometry axisLineGeometry = new LineGeometry();
                axisLineGeometry.StartPoint = new System.Windows.Point(pYStart.X, pYStart.Y - (yStepLen * i));
                axisLineGeometry.EndPoint = new System.Windows.Point(pXStart.X + xw, pYStart.Y - (yStepLen * i));
                pathGeometry.AddGeometry(axisLineGeometry);

                TextBlock textBlock = new TextBlock();
                textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7c99d6"));
                textBlock.FontSize = 8;
                textBlock.Text = (YMinValue + (yValStepLen * i)).ToString();
                // SetRight measures from the outer canvas's right edge, and that canvas is xw plus
                // 40 wide, so xw plus 16 puts each label's right edge at x 24, just left of the
                // axis at 30. The minus 6 lifts the text to sit about level with its line.
                Canvas.SetRight(textBlock, xw + 10 + 6);
                Canvas.SetTop(textBlock, pYStart.Y - (yStepLen * i) - 6);
                canvas.Children.Add(textBlock);
            }

            Path path = new Path();
            path.StrokeThickness = 1;
            path.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            path.Data = pathGeometry;
            canvas.Children.Add(path);
             TextBlock textBlockY = new TextBlock();
                textBlockY.FontSize =8;
                textBlockY.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7c99d6"));
                textBlockY.Text = "(MB)";
                // Unit label for the value axis, with its right edge at x 27 near the top-left
                // corner.
                Canvas.SetRight(textBlockY, xw + 10 + 3);
                Canvas.SetTop(textBlockY, 8);
                canvas.Children.Add(textBlockY);
            TextBlock textBlockX = new TextBlock();
                textBlockX.FontSize =8;
                textBlockX.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7c99d6"));
                textBlockX.Text = "(日)";
                // Unit label for the date axis near the bottom-right corner. Its bottom sits 34
                // above the canvas bottom, which is 16 below the baseline.
                Canvas.SetRight(textBlockX, 3);
                Canvas.SetBottom(textBlockX, 34);
                canvas.Children.Add(textBlockX);
                
        }
        #endregion

        #region 处理网格
        /// <summary>
        /// Rounds max and min out to a multiple of a round unit and counts the grid steps. For max
        /// 93 and min 0: step 18.6, unit 20, max becomes 100, min stays 0 and markcount is 5. When
        /// max equals min, as in a month with no usage, max is first raised to min + 5, giving a
        /// 0 to 6 scale in 6 steps rather than a zero range.
        /// </summary>
        internal void ResetMaxMin(ref double max, ref double min, ref int markcount)
        {
            if (max == min)
                max = min + 5;
            // Aims for about five steps across the range before the step is rounded to a round
            // unit.
            double step = (max - min) / 5;
            double unit = GetStepUnit(step, 1);
            // A zero unit comes only from a zero step; in that case max, min and markcount are
            // left as they are.
            if (unit == 0)
                return;
            int posCount;
            // Rounds max up to the next multiple of unit unless it already is one; posCount is the
            // number of unit steps from zero to the new max.
            if (max % unit == 0)
            {
                posCount = Math.Abs((int)(max / unit));
                max = ((long)(max / unit)) * unit;
            }
            else
            {
                posCount = Math.Abs((int)(max / unit)) + 1;
                max = ((long)(max / unit) + 1) * unit;
            }
            // With min from GetMinValue at 0, the first branch runs and min stays 0. A negative
            // min such as -13 with unit 20 becomes -20 and adds one step.
            int minCount;
            if (min % unit == 0)
            {
                minCount = Math.Abs((int)(min / unit));
                min = ((long)(min / unit)) * unit;
            }
            else
            {
                minCount = Math.Abs((int)(min / unit)) + 1;
                min = ((long)(min / unit) - 1) * unit;
            }
            markcount = minCount + posCount;
            // Doubling the count halves each step on the scale: max 6 with unit 2 gives 3 steps,
            // which become 6.
            if (markcount < 4)
            {
                markcount *= 2;
            }
        }
        /// <summary>
        /// Turns a raw step into a round unit: n ends as the number of decimal places that keep one
        /// significant digit, and is negative from 10 upward, where d is cut to its leading digit
        /// instead. The result is rounded and doubled. 18.6 is cut to 10 and returns 20, 3.7
        /// returns 8, and 0.37 rounds to 0.4 and returns 0.8. Math.Round rounds midpoints to even
        /// here, so 2.5 gives 2 and a unit of 4.
        /// </summary>
        private double GetStepUnit(double d, int n)
        {
            if (d == 0) return 0;
            else
            {
                if (d > 1 || d < -1)
                    n = n - (int)Math.Log10(Math.Abs(d)) - 1;
                else
                    n += (int)Math.Log10(1 / Math.Abs(d));
                if (n < 0)
                {
                    d = ((int)(d / Math.Pow(10, 0 - n))) * Math.Pow(10, 0 - n);
                    n = 0;
                }
                return Math.Round(d, n) * 2;
            }
        }


        #endregion

        #region 求出是显示最大值
        /// <summary>
        /// Throws if flowInfo is empty, as Enumerable.Max does on an empty sequence of doubles, or
        /// if any flowSize does not parse as a number.
        /// </summary>
        private double GetMaxValue()
        {
            return flowInfo.Max(o => double.Parse(o.flowSize));
        }
        /// <summary>
        /// Returns a fixed 0, so the value axis always starts at zero.
        /// </summary>
        private double GetMinValue()
        {
            return 0;
        }
        #endregion
    }
}
