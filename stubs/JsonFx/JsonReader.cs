// Stand-in for the JsonFx 1.x reader (JsonFx.Json.JsonReader), which no registry serves: the 1.x calls the code
// makes, handing the parsing on to Newtonsoft.Json. Unknown members are ignored and comments are allowed.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private readonly string _input;

        public JsonReader(string input)
        {
            _input = input;
        }

        public T Deserialize<T>()
        {
            return (T)Deserialize(typeof(T));
        }

        public object Deserialize(Type type)
        {
            try
            {
                return JsonConvert.DeserializeObject(_input, type, new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                });
            }
            catch (JsonReaderException e)
            {
                throw new JsonDeserializationException(e.Message, e, IndexOf(e.LineNumber, e.LinePosition));
            }
            catch (JsonSerializationException e)
            {
                throw new JsonDeserializationException(e.Message, e, IndexOf(e.LineNumber, e.LinePosition));
            }
        }

        // The character index of a 1-based line and position in the input.
        private int IndexOf(int line, int position)
        {
            int index = 0;
            for (int l = 1; l < line && index >= 0; l++)
            {
                index = _input.IndexOf('\n', index) + 1;
                if (index == 0) return _input.Length;
            }
            return Math.Min(index + Math.Max(position - 1, 0), _input.Length);
        }
    }
}
