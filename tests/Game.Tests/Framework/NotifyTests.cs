using System.Collections.Generic;
using LanleVan.Framework.Log;
using Xunit;

namespace Game.Tests.Framework
{
    public class NotifyTests
    {
        class ListHandler : ILogHandler
        {
            public readonly List<string> Lines = new List<string>();

            public void Log(UnityEngine.Object source, string msg)
            {
                Lines.Add(msg);
            }
        }

        class DropLoadingFilter : ILogFilter
        {
            public bool FilterMessage(ref string msg, ref string className, ref MessageTypes severity, ref bool generateTrace)
            {
                msg = msg.Trim();
                return !msg.StartsWith("Loading");
            }
        }

        [Fact]
        public void FiltersAndTheFormatterDecideWhatIsWritten()
        {
            ListHandler handler = new ListHandler();
            Notify.SetProcess(MessageTypes.Warning, new NotifyProcess(new ILogHandler[] { handler }, new DefaultLogFormatter(), new ILogFilter[] { new DropLoadingFilter() }));
            try
            {
                Notify log = Notify.GetInstance(typeof(NotifyTests));
                log.Warning(null, "Loading {0}", "en-us");
                log.Warning(null, " No text for {0} ", "title");
                log.Warning(null, "{braces} kept");
            }
            finally
            {
                Notify.ResetProcess(MessageTypes.Warning);
            }

            Assert.Equal(new[] { "[NotifyTests] No text for title", "[NotifyTests] {braces} kept" }, handler.Lines);
        }
    }
}
