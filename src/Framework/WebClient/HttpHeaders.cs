using System.Collections.Generic;

namespace LanleVan.Framework.WebClient
{
    public class HttpHeaders : Dictionary<string, string>
    {
    }
}
