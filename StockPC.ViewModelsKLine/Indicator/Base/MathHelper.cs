#region

using System;
using System.Collections.Generic;
using System.Windows;

#endregion

namespace StockPC.ViewModelsKLine.Indicator.Base
{
    /// <summary>   Math helper. </summary>
    public static class MathHelper
    {
        /// <summary>   Constrain a value from within a certain range. </summary>
        /// <param name="x">    value to be constrained. </param>
        /// <param name="min">  minimum value cut off. </param>
        /// <param name="max">  maximum value cut off. </param>
        /// <returns>   The greater of x or the min value or the min if that is greater, or the lesser of 
        ///             x and the max or the maximum value it that is greater.</returns>
        public static double Constrain(double x, double min, double max)
        {
            double res = x;
            if (x > max)
            {
                res = max;
            }
            else
            {
                if (x < min)
                {
                    res = min;
                }
            }
            return res;
        }

        /// <summary>   Constrains. </summary>
        /// <param name="x">    The x coordinate. </param>
        /// <param name="min">  The minimum. </param>
        /// <param name="max">  The maximum. </param>
        /// <returns>   An int. </returns>
        public static int Constrain(int x, int min, int max)
        {
            int res = x;
            if (x > max)
            {
                res = max;
            }
            else
            {
                if (x < min)
                {
                    res = min;
                }
            }
            return res;
        }

        /// <summary>   Converts to integer. </summary>
        /// <param name="x">    The value to convert. </param>
        /// <returns>   x as an int. </returns>
        public static int ConvertToInt(System.Double x)
        {
            int result = 0;
            // Converting through the rounded string and TryParse gives 0 when the value is outside
            // the int range or NaN, instead of throwing.
            int.TryParse(System.Math.Round(x, 0).ToString(),out result);
            return result;
        }

        /// <summary>   Converts to a percentage. </summary>
        /// <param name="x">    The value to convert. </param>
        /// <returns>   x as a percentage formatted string. </returns>
        public static string ConvertToPercent(double x)
        {
            // For example, 0.12345 becomes "12.345%".
            return System.Math.Round(100 * x, 3) + "%";
        }

        public static double Max(double a, double b, double c)
        {
            return System.Math.Max(System.Math.Max(a, b), c);

        }

        public static double Min(double a, double b, double c)
        {
            return System.Math.Min(System.Math.Min(a, b), c);

        }

        /// <summary>
        /// The list overloads return the first index of the extreme on ties, because the comparison
        /// is strict.
        /// </summary>
        public static int Max(int a, int b, int c, int d, out int index)
        {
            List<int> data = new List<int> { a, b, c, d };
            return Max(data, out index);
        }

        public static double Max(double a, double b, double c, double d, out int index)
        {
            List<double> data = new List<double> { a, b, c, d };
            return Max(data, out index);
        }

        public static int Min(int a, int b, int c, int d, out int index)
        {
            List<int> data = new List<int> { a, b, c, d };
            return Min(data, out index);
        }

        public static double Min(double a, double b, double c, double d, out int index)
        {
            List<double> data = new List<double> { a, b, c, d };
            return Min(data, out index);
        }

        // 以下各类函数
        #region  函数
        // 最小值
        /// <summary>   最小值. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The minimum. </returns>
        public static double Min(List<double> dataLst)
        {
            // An empty list gives NaN, which callers must check; the int overloads return 0 with
            // index -1 instead.
            if (dataLst.Count == 0)
                return double.NaN;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                data = System.Math.Min(data, dataLst[i]);
            }
            return data;
        }

        /// <summary>   最小值. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The minimum. </returns>
        public static double Min(DataSeries dataLst)
        {
            if (dataLst.Count == 0)
                return double.NaN;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                data = System.Math.Min(data, dataLst[i]);
            }
            return data;
        }

        /// <summary>   最小值. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The minimum. </returns>
        public static double Min(ISeries dataLst)
        {
            if (dataLst.Count == 0)
                return double.NaN;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                data = System.Math.Min(data, dataLst[i]);
            }
            return data;
        }

        // 最大值
        /// <summary>   最大值. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The maximum. </returns>
        public static double Max(List<double> dataLst)
        {
            if (dataLst.Count == 0)
                return double.NaN;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                data = System.Math.Max(data, dataLst[i]);
            }
            return data;
        }

        /// <summary>   最大值. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The maximum. </returns>
        public static double Max(DataSeries dataLst)
        {
            if (dataLst.Count == 0)
                return double.NaN;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                data = System.Math.Max(data, dataLst[i]);
            }
            return data;
        }

        /// <summary>   最大值. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The maximum. </returns>
        public static double Max(ISeries dataLst)
        {
            if (dataLst.Count == 0)
                return double.NaN;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                data = System.Math.Max(data, dataLst[i]);
            }
            return data;
        }

        // 最小值，且索引
        /// <summary>   最小值，且索引. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   The minimum. </returns>
        public static double Min(List<double> dataLst, out int index)
        {
            // index stays -1 only when the list is empty.
            index = -1;
            if (dataLst.Count == 0)
                return double.NaN;

            index = 0;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                if (dataLst[i] < data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }

        /// <summary>   最小值，且索引. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   The minimum. </returns>
        public static int Min(List<int> dataLst, out int index)
        {
            index = -1;
            if (dataLst.Count == 0)
                return 0;

            index = 0;
            int data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                if (dataLst[i] < data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }

        /// <summary>   取最小值. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The minimum. </returns>
        public static int Min(System.Collections.Generic.List<int> dataLst)
        {
            int index = -1;
            return Min(dataLst, out index);
        }

        /// <summary>   最小值，且索引. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   The minimum. </returns>
        public static double Min(DataSeries dataLst, out int index)
        {
            index = -1;
            if (dataLst.Count == 0)
                return double.NaN;
            index = 0;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                if (dataLst[i] < data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }

        /// <summary>   最小值，且索引. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   The minimum. </returns>
        public static double Min(ISeries dataLst, out int index)
        {
            index = -1;

            if (dataLst.Count == 0)
                return double.NaN;

            index = 0;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                if (dataLst[i] < data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }


        // 最大值，且索引
        /// <summary>   最大值，且索引. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   The maximum. </returns>
        public static double Max(List<double> dataLst, out int index)
        {
            index = -1;
            if (dataLst.Count == 0)
                return double.NaN;

            index = 0;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                if (dataLst[i] > data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }

        /// <summary>   最大值，且索引. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   The maximum. </returns>
        public static int Max(List<int> dataLst, out int index)
        {
            index = -1;
            if (dataLst.Count == 0)
                return 0;

            index = 0;
            int data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                if (dataLst[i] > data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }

        /// <summary>   Maximum. </summary>
        /// <param name="dataLst">  The data lst. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   取最大值. </returns>
        public static double Max(DataSeries dataLst, out int index)
        {
            index = -1;
            if (dataLst.Count == 0)
                return double.NaN;

            index = 0;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                if (dataLst[i] > data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }

        /// <summary>   取最大值，且索引. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="index">    [out] Zero-based index of the. </param>
        /// <returns>   The maximum. </returns>
        public static double Max(ISeries dataLst, out int index)
        {
            index = -1;
            if (dataLst.Count == 0)
                return double.NaN;

            index = 0;
            double data = dataLst[0];
            for (int i = 0; i < dataLst.Count; i++)
            {
                // 索引小的覆盖大的
                if (dataLst[i] > data)
                {
                    index = i;
                    data = dataLst[i];
                }
            }

            return data;
        }

        /// <summary>   取最大值. </summary>
        /// <param name="dataLst"> 附加数据.</param>
        /// <returns>   The maximum. </returns>
        public static int Max(System.Collections.Generic.List<int> dataLst)
        {
            int index = -1;
            return Max(dataLst, out index);
        }

        // 求和
        /// <summary>   Sums. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Sum(List<double> dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            double sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                sum += dataLst[i];
            }
            // Sums are rounded to 6 decimals, so Average and Standard inherit that rounding.
            return System.Math.Round(sum,6);
        }

        /// <summary>   Sums. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double SumSquare(System.Collections.Generic.List<double> dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            double sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                sum += (dataLst[i] * dataLst[i]);
            }
            return System.Math.Round(sum, 6);
        }

        /// <summary>   Sums. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Sum(DataSeries dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            double sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                sum += dataLst[i];
            }
            return System.Math.Round(sum, 6);
        }

        /// <summary>   Sums. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static int Sum(List<int> dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            int sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                // The int sums are not checked for overflow and wrap silently in the default
                // unchecked context.
                sum += dataLst[i];
            }
            return sum;
        }

        /// <summary>   Sums. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static int Sum(IntSeries dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            int sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                sum += dataLst[i];
            }
            return sum;
        }

        /// <summary>   Sums. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double SumSquare(DataSeries dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            double sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                sum += (dataLst[i] * dataLst[i]);
            }
            return System.Math.Round(sum, 6);
        }

        /// <summary>   Sums. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Sum(ISeries dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;

            double sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                sum += dataLst[i];
            }
            return System.Math.Round(sum, 6);
        }

        /// <summary>   Sum square. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   The sum square. </returns>
        public static double SumSquare(ISeries dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            double sum = 0;
            for (int i = 0; i < dataLst.Count; i++)
            {
                sum += (dataLst[i] * dataLst[i]);
            }
            return System.Math.Round(sum, 6);
        }

        /// <summary>   求三个值的和. </summary>
        /// <param name="a">    The Double to process. </param>
        /// <param name="b">    The Double to process. </param>
        /// <param name="c">    The Double to process. </param>
        /// <returns>   . </returns>
        public static double Sum(double a, double b, double c)
        {
            return System.Math.Round(a + b + c, 6);
        }

        /// <summary>   Sum square. </summary>
        /// <param name="a">    The Double to process. </param>
        /// <param name="b">    The Double to process. </param>
        /// <param name="c">    The Double to process. </param>
        /// <returns>   The sum square. </returns>
        public static double SumSquare(double a, double b, double c)
        {
            return System.Math.Round(a * a + b * b + c * c, 6);
        }

        /// <summary>   Averages. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Average(List<double> dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;            // 总和
            return System.Math.Round(Sum(dataLst) / dataLst.Count, 6);            // 除以个数
        }

        /// <summary>   求三个值的平均值. </summary>
        /// <param name="a">    The Double to process. </param>
        /// <param name="b">    The Double to process. </param>
        /// <param name="c">    The Double to process. </param>
        /// <returns>   . </returns>
        public static double Average(double a, double b, double c)
        {
            return System.Math.Round(Sum(a, b, c) / 3, 6);
        }

        /// <summary>   Averages. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Average(DataSeries dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            // 总和
            return System.Math.Round(Sum(dataLst) / dataLst.Count, 6);
            // 除以个数
        }

        /// <summary>   Averages. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Average(ISeries dataLst)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            // 总和
            return System.Math.Round(Sum(dataLst) / dataLst.Count, 6);
            // 除以个数
        }

        /// <summary>   求标准差. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Standard(List<double> dataLst)
        {
            // This is the population deviation divided by n; fewer than 2 values give 0.
            double avg = Average(dataLst);
            // 求均值
            // 求方差
            return Standard(dataLst, 0, dataLst.Count, avg);
        }

        // 求标准差
        /// <summary>   求标准差. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="start">    The start. </param>
        /// <param name="len">  The length. </param>
        /// <param name="avg">  The average. </param>
        /// <returns>   . </returns>
        public static double Standard(List<double> dataLst, int start, int len, double avg)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            // A range of fewer than 2 items or a range that falls outside the list returns 0
            // rather than throwing.
            if (len <= 1 || start < 0 || dataLst.Count < start + len)
                return 0;
            double variance = 0; //方差;[(x1-x)^2 + (x2-x)^2 + ... (xn-x)^2]/n
            int end = start + len;
            for (int i = start; i < end; i++)
            {
                double x = dataLst[i];
                variance += (x - avg) * (x - avg);
            }
            variance = variance / len;
            return System.Math.Sqrt(variance);
        }

        /// <summary>   求标准差. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <returns>   . </returns>
        public static double Standard(DataSeries dataLst)
        {
            double avg = Average(dataLst);
            // 求均值
            // 求方差
            return Standard(dataLst, 0, dataLst.Count, avg);
        }

        // 求标准差
        /// <summary>   求标准差. </summary>
        /// <param name="dataLst">  Information describing the data list. </param>
        /// <param name="start">    The start. </param>
        /// <param name="len">  The length. </param>
        /// <param name="avg">  The average. </param>
        /// <returns>   . </returns>
        public static double Standard(DataSeries dataLst, int start, int len, double avg)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            if (len <= 1 || start < 0 || dataLst.Count < start + len)
                return 0;
            double variance = 0; //方差;
            int end = start + len;
            for (int i = start; i < end; i++)
            {
                double x = dataLst[i];
                variance += (x - avg) * (x - avg);
            }
            variance = variance / len;
            return System.Math.Sqrt(variance);
        }

        /// <summary>
        ///     求标准差
        /// </summary>
        /// <param name="dataLst"> </param>
        /// <returns> </returns>
        public static double Standard(ISeries dataLst)
        {
            double avg = Average(dataLst);
            //求均值
            //求方差
            return Standard(dataLst, 0, dataLst.Count, avg);
        }

        // 求标准差
        /// <summary>
        ///     求标准差
        /// </summary>
        /// <param name="dataLst"> </param>
        /// <param name="start"> </param>
        /// <param name="len"> </param>
        /// <param name="avg"> </param>
        /// <returns> </returns>
        public static double Standard(ISeries dataLst, int start, int len, double avg)
        {
            if (dataLst == null || dataLst.Count == 0)
                return 0;
            if (len <= 1 || start < 0 || dataLst.Count < start + len)
                return 0;

            double variance = 0; //方差;
            int end = start + len;
            for (int i = start; i < end; i++)
            {
                double x = dataLst[i];
                variance += (x - avg) * (x - avg);
            }
            variance = variance / len;
            return System.Math.Sqrt(variance);
        }

        /// <summary>
        ///     切分为
        /// </summary>
        /// <param name="Length"> </param>
        /// <param name="step"> </param>
        public static List<int> Divide(int Length, int step)
        {
            List<int> result = new List<int>();
            if (Length <= step)
            {
                result.Add(Length);
                return result;
            }

            // Splits Length into full steps and a remainder, for example Length 10 with step 4
            // gives 4, 4, 2; a Length not above step is returned as a single part.
            int count = Length / step;
            // 分成count份
            for (int i = 0; i < count; i++)
                result.Add(step);

            int lastLen = Length - count * step;
            if (lastLen > 0)
                result.Add(lastLen);

            return result;
        }

        /// <summary>
        /// Values closer than 1e-7 count as equal.
        /// </summary>
        public static bool Equals(double x, double y)
        {
            return System.Math.Abs(x - y) < 0.0000001;
        }
        #endregion
    }
}
