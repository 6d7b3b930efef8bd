using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class CycleQueue {
        public CycleQueue(int capacity) { }
        public int Count { get; }
        public void Enqueue(object o) { throw new NotImplementedException(); }
        public object Dequeue() { throw new NotImplementedException(); }
    }
}
