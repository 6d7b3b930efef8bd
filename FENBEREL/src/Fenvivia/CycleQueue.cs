namespace Fenvivia
{
    /// <summary>
    /// Bounded first-in first-out queue shared between threads. When full, Enqueue drops the oldest item;
    /// Dequeue of an empty queue returns null.
    /// </summary>
    public class CycleQueue
    {
        private readonly object[] items_;
        private int head_;
        private int count_;

        public CycleQueue(int capacity)
        {
            items_ = new object[capacity > 0 ? capacity : 1];
        }

        public int Count
        {
            get { lock (items_) { return count_; } }
        }

        public void Enqueue(object o)
        {
            lock (items_)
            {
                items_[(head_ + count_) % items_.Length] = o;
                if (count_ == items_.Length)
                    head_ = (head_ + 1) % items_.Length;
                else
                    count_++;
            }
        }

        public object Dequeue()
        {
            lock (items_)
            {
                if (count_ == 0)
                    return null;
                object o = items_[head_];
                items_[head_] = null;
                head_ = (head_ + 1) % items_.Length;
                count_--;
                return o;
            }
        }
    }
}
