/*
 * Tests LogsController, which writes through NLog into the directory given to Init. Plain messages
 * land in an Activity log and exceptions in an Exceptions log, while request and response bodies
 * go to files named after their action. Each test uses a fresh GUID-named directory, flushes NLog
 * and then reads every file beneath it to find the expected text.
 */
using System;
using System.IO;
using System.Linq;
using NLog;
using VcrUtilsLib.LogsController;
using Xunit;

namespace VcrApp.Tests.Libraries
{
    public class LogsControllerTests
    {
        [Fact]
        public void WritesActivityExceptionsAndRequestResponseFiles()
        {
            var dir = Path.Combine(Path.GetTempPath(), "vcrlogs" + Guid.NewGuid().ToString("N"));
            LogsController.Init(dir);

            LogsController.Write(typeof(LogsControllerTests), "opened inventory");
            // The inner exception's message must appear in the exceptions log, so the whole chain
            // gets written, not only the outer message.
            LogsController.Write(typeof(LogsControllerTests), new InvalidOperationException("outer", new IOException("disk gone")));
            LogsController.SaveRequest("SignIn", "{\"login\":\"anna\"}");
            LogsController.SaveResponse("SignIn", "{\"token\":\"t1\"}");
            // Flush makes NLog finish writing queued entries before the files are read.
            LogManager.Flush();

            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(Read).ToList();
            Assert.Contains(files, x => x.Name.EndsWith("Activity.log") && x.Text.Contains("opened inventory"));
            Assert.Contains(files, x => x.Name.EndsWith("Exceptions.log") && x.Text.Contains("disk gone"));
            Assert.Contains(files, x => x.Name.Contains("REQUEST_SignIn") && x.Text.Contains("anna"));
            Assert.Contains(files, x => x.Name.Contains("RESPONSE_SignIn") && x.Text.Contains("t1"));
        }

        [Fact]
        public void EachBodyGoesToTheFileOfItsOwnAction()
        {
            var dir = Path.Combine(Path.GetTempPath(), "vcrlogs" + Guid.NewGuid().ToString("N"));
            LogsController.Init(dir);

            LogsController.SaveRequest("GetEtags", "first body");
            LogsController.SaveRequest("GetReports", "second body");
            LogManager.Flush();

            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(Read).ToList();
            // Two saves in a row must not share one file: the GetEtags file holds its own body and
            // not the one saved for GetReports.
            Assert.Contains(files, x => x.Name.Contains("REQUEST_GetEtags") && x.Text.Contains("first body") && !x.Text.Contains("second body"));
        }

        [Fact]
        public void FindsTheInnermostExceptionOfAnotherType()
        {
            var inner = new FileNotFoundException("missing");
            var chain = new InvalidOperationException("a", new InvalidOperationException("b", inner));

            // When every inner exception has the outer's type, the outer one is returned. When an
            // inner exception has a different type, that inner one is returned instead.
            Assert.Same(chain, LogsController.findInnerException(chain));
            Assert.Same(inner, LogsController.findInnerException(new Exception("x", inner)));
        }

        /// <summary>
        /// Name keeps the full path, so the name checks also match the folder parts of the path.
        /// </summary>
        private static (string Name, string Text) Read(string path)
        {
            return (path, File.ReadAllText(path));
        }
    }
}
