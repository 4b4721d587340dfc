// Stand-in for Unity's UnityEngine.TextAsset: the text of a file under Assets/Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] myBytes;
        private string myText;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            myText = text ?? "";
            myBytes = Encoding.UTF8.GetBytes(myText);
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            myBytes = bytes ?? new byte[0];
        }

        public string text
        {
            get
            {
                if (myText == null)
                {
                    // Unity strips a UTF-8 byte order mark from the text.
                    int start = myBytes.Length >= 3 && myBytes[0] == 0xEF && myBytes[1] == 0xBB && myBytes[2] == 0xBF ? 3 : 0;
                    myText = Encoding.UTF8.GetString(myBytes, start, myBytes.Length - start);
                }
                return myText;
            }
        }

        public override string ToString() { return text; }
    }
}
