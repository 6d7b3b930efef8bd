using System.Text;

namespace Fenvivia
{
    /// <summary>
    /// Builds a persisted string of fields that PersistentSplitter reads back in the same order. Fields are
    /// separated by ';'; inside a field '\' is written "\\" and ';' is written "\;"; a null field is "\0".
    /// </summary>
    public class PersistentBuilder
    {
        internal const char Separator = ';';
        internal const char Escape = '\\';

        private readonly StringBuilder sb_ = new StringBuilder();
        private bool first_ = true;

        public void Append(string s)
        {
            if (!first_)
                sb_.Append(Separator);
            first_ = false;
            if (s == null)
            {
                sb_.Append(Escape).Append('0');
                return;
            }
            foreach (char c in s)
            {
                if (c == Escape || c == Separator)
                    sb_.Append(Escape);
                sb_.Append(c);
            }
        }

        public override string ToString()
        {
            return sb_.ToString();
        }
    }
}
