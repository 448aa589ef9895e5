#region

using System.Collections.Generic;

#endregion

namespace StockPC.ViewModelsKLine.Indicator.Base
{
    /// <summary>
    /// 整数数据序列。
    /// </summary>
    public class IntSeries : AtsList<int>
    {
        #region 函数

        /// <summary>   设置Series. </summary>
        public IntSeries()
        {
        }

        /// <summary>   设置Series. </summary>
        /// <param name="data"> 指定数据. </param>
        public IntSeries(List<int> data)
        {
            // A null list yields an empty series.
            if (data != null)
                for (int i = 0; i < data.Count; i++)
                {
                    Add(data[i]);
                }
        }

        /// <summary>   批量获取数据，返回最后 n + 1 个值组成的IntSeries </summary>
        /// <param name="n">通地该值，设定从第几个数据开始返回，
        ///  n的有效范围是从 0 到Count - 1</param>
        /// <returns> 一个新的IntSeries. </returns>
        public IntSeries AgoSub(int n)
        {
            IntSeries datalist = new IntSeries();
            n = System.Math.Max(0, n);
            // n is clamped into 0..Count-1, so the result always has n + 1 items; AgoSub(0)
            // returns only the last value.
            n = System.Math.Min(Count - 1, n);
            for (int i = Count - 1 - n; i <= Count - 1; i++)
            {
                datalist.Add(this[i]);
            }

            return datalist;
        }

        /// <summary>   根据条件，返回到第N次该条件相同的地方距当前的长度.  </summary>
        /// <param name="x">    来进行比较的值. </param>
        /// <param name="N">小于x的值出现第N次时，返回长度值  </param>
        /// <returns>   到第N次的长度值，若没有，返回-1. </returns>
        public int NthConLessThan(int x, int N)
        {
            // Searches backwards from the newest value and returns its distance from the end to
            // the Nth match, for example values 5,1,3 with x = 4 and N = 2 give 2. N = 0 returns 0
            // if the newest value matches, otherwise the first match found.
            if (N < 0 || N > Count)
                return -1;
            int nCount = 0;
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i] < x)
                {
                    nCount++;
                    if (nCount >= N)
                        return Count - 1 - i;
                }
            }
            return -1;
        }

        /// <summary>   根据条件，返回到第N次该条件相同的地方距当前的长度.  </summary>
        /// <param name="x">    来进行比较的值. </param>
        /// <param name="N"> 小于或等于x的值出现第N次时，返回长度值  </param>
        /// <returns>   到第N次的长度值，若没有，返回-1. </returns>
        public int NthConLessThanOrEqual(int x, int N)
        {
            if (N < 0 || N > Count)
                return -1;
            int nCount = 0;
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i] <= x)
                {
                    nCount++;
                    if (nCount >= N)
                        return Count - 1 - i;
                }
            }
            return -1;
        }

        /// <summary>   根据条件，返回到第N次该条件相同的地方距当前的长度.  </summary>
        /// <param name="x">    来进行比较的值. </param>
        /// <param name="N">大于x的值出现第N次时，返回长度值  </param>
        /// <returns>   到第N次的长度值，若没有，返回-1. </returns>
        public int NthConGreaterThan(int x, int N)
        {
            if (N < 0 || N > Count)
                return -1;
            int nCount = 0;
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i] > x)
                {
                    nCount++;
                    if (nCount >= N)
                        return Count - 1 - i;
                }
            }
            return -1;
        }

        /// <summary>   根据条件，返回到第N次该条件相同的地方距当前的长度.  </summary>
        /// <param name="x">    来进行比较的值. </param>
        /// <param name="N"> 大于或等于x的值出现第N次时，返回长度值  </param>
        /// <returns>   到第N次的长度值，若没有，返回-1. </returns>
        public int NthConGreaterThanOrEqual(int x, int N)
        {
            if (N < 0 || N > Count)
                return -1;
            int nCount = 0;
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i] >= x)
                {
                    nCount++;
                    if (nCount >= N)
                        return Count - 1 - i;
                }
            }
            return -1;
        }

        /// <summary>   根据条件，返回到第N次该条件相同的地方距当前的长度.  </summary>
        /// <param name="x">    来进行比较的值. </param>
        /// <param name="N">等于x的值出现第N次时，返回长度值  </param>
        /// <returns>   到第N次的长度值，若没有，返回-1. </returns>
        public int NthConEqual(int x, int N)
        {
            if (N < 0 || N > Count)
                return -1;
            int nCount = 0;
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i] == x)
                {
                    nCount++;
                    if (nCount >= N)
                        return Count - 1 - i;
                }
            }
            return -1;
        }
        #endregion
    }
}
