/*
 * Walks a PersistentBuilder string field by field with one cursor, pos_, which FetchStr moves past
 * each field's separator. The fields must be read in the order they were appended.
 */
using System.Text;

namespace Fenvivia
{
    /// <summary>
    /// Reads the fields of a PersistentBuilder string in the order they were appended. Past the last field
    /// FetchStr returns null.
    /// </summary>
    public class PersistentSplitter
    {
        private readonly string s_;
        private int pos_;

        public PersistentSplitter(string persistent)
        {
            s_ = persistent;
            // A null string gives -1, so IsEnd is true from the start and every FetchStr returns
            // null.
            pos_ = (persistent == null) ? -1 : 0;
        }

        public bool IsEnd
        {
            // After the last field pos_ sits at Length + 1. An empty string still holds one empty
            // field: the first FetchStr gives "", and the next gives null.
            get { return pos_ < 0 || pos_ > s_.Length; }
        }

        public string FetchStr()
        {
            if (IsEnd)
                return null;
            StringBuilder sb = new StringBuilder();
            bool isNull = false;
            int i = pos_;
            for (; i < s_.Length && s_[i] != PersistentBuilder.Separator; i++)
            {
                char c = s_[i];
                // An escape takes the next char as it is, so "\;" stays in the field. A lone
                // escape at the very end is kept as a plain backslash.
                if (c == PersistentBuilder.Escape && i + 1 < s_.Length)
                {
                    c = s_[++i];
                    if (c == '0')
                    {
                        isNull = true;
                        continue;
                    }
                }
                sb.Append(c);
            }
            pos_ = i + 1;
            return isNull ? null : sb.ToString();
        }
    }
}
