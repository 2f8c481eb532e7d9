// Stand-in for the JsonFx 1.x exception (JsonFx.Json.JsonDeserializationException): where in the input it failed.
using System;

namespace JsonFx.Json
{
    public class JsonDeserializationException : Exception
    {
        public JsonDeserializationException(string message, Exception innerException, int index)
            : base(message, innerException)
        {
            Index = index;
        }

        public int Index { get; private set; }

        public void GetLineAndColumn(string source, out int line, out int col)
        {
            line = 1;
            col = 1;
            for (int i = 0; i < Index && i < source.Length; i++)
            {
                if (source[i] == '\n')
                {
                    line++;
                    col = 1;
                }
                else
                {
                    col++;
                }
            }
        }
    }
}
