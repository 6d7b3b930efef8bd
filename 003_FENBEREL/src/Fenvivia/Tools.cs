using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class Tools {
        public static void AssignPrice123(string strPrice, double dPrice, out string price123, out string decimal1, out string errmsg, int denominator, double jump) { throw new NotImplementedException(); }
        public static T Object2<T>(object o) { throw new NotImplementedException(); }
        public static string Object2String(object o) { throw new NotImplementedException(); }
        public static byte[] SerializeImpl<T>(T value) { throw new NotImplementedException(); }
        public static T DeSerializeImpl<T>(byte[] stream) { throw new NotImplementedException(); }
    }
}
