/*
 * Header dictionary whose keys compare ignoring case, so "Content-Type" and "content-type" are the
 * same key.
 */
using System;
using System.Collections.Generic;

namespace LanleVan.Framework.WebClient
{
    public class HttpHeaders : Dictionary<string, string>
    {
        public HttpHeaders() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
