using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Fenvivia
{
    public static class Tools
    {
        /// <summary>
        /// Splits a foreign futures price into the broker's fractional form: price123 is the whole part and
        /// decimal1 the numerator over denominator, in steps of jump (Denominator 32, Jump 0.5: 110.515625
        /// gives "110" and "16.5"). A denominator of 1 or less leaves the price whole in price123 with
        /// decimal1 "0". A price off the jump steps is rounded to the nearest step and errmsg says so;
        /// otherwise errmsg is empty. dPrice is the price; strPrice is only named in errmsg.
        /// </summary>
        public static void AssignPrice123(string strPrice, double dPrice, out string price123, out string decimal1, out string errmsg, int denominator, double jump)
        {
            errmsg = string.Empty;
            if (denominator <= 1)
            {
                price123 = dPrice.ToString(CultureInfo.InvariantCulture);
                decimal1 = "0";
                return;
            }
            double whole = Math.Floor(dPrice);
            double numerator = (dPrice - whole) * denominator;
            if (jump > 0)
            {
                double stepped = Math.Round(numerator / jump) * jump;
                if (Math.Abs(stepped - numerator) > 1e-6)
                    errmsg = string.Format("價格 {0} 不符跳動點 {1}/{2}", strPrice, jump, denominator);
                numerator = stepped;
            }
            if (numerator >= denominator)
            {
                whole += 1;
                numerator -= denominator;
            }
            price123 = whole.ToString(CultureInfo.InvariantCulture);
            decimal1 = Math.Round(numerator, 6).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// o converted to T (null gives default(T)).
        /// </summary>
        public static T Object2<T>(object o)
        {
            if (o == null || o is DBNull)
                return default(T);
            if (o is T)
                return (T)o;
            return (T)Convert.ChangeType(o, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// o as a string; null gives an empty string.
        /// </summary>
        public static string Object2String(object o)
        {
            return (o == null) ? string.Empty : Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        public static byte[] SerializeImpl<T>(T value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, value);
                return ms.ToArray();
            }
        }

        public static T DeSerializeImpl<T>(byte[] stream)
        {
            if (stream == null || stream.Length == 0)
                return default(T);
            using (MemoryStream ms = new MemoryStream(stream))
            {
                return (T)new BinaryFormatter().Deserialize(ms);
            }
        }
    }
}
