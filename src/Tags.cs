/*
 * Holds six integer tags; one constructor takes all six in property order, the other sets each to
 * -1.
 */
using System;

namespace CydaZo
{
    public class Tags
    {
        public int Cap { get; set; }
        public int Top { get; set; }
        public int Std { get; set; }
        public int Q5 { get; set; }
        public int Q3 { get; set; }
        public int Half { get; set; }

        public Tags(int cap, int top, int std, int q5, int q3, int half)
        {
            Cap = cap;
            Top = top;
            Std = std;
            Q5 = q5;
            Q3 = q3;
            Half = half;
        }

        /// <summary>
        /// Every tag starts at -1, so a default instance differs from one built with explicit
        /// non-negative values.
        /// </summary>
        public Tags()
        {
            Cap = -1;
            Top = -1;
            Std = -1;
            Q5 = -1;
            Q3 = -1;
            Half = -1;
        }
    }
}
