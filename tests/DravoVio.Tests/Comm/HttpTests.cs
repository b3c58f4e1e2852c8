/*
 * Exercises the two HTTP paths against StandIn's HTTP server. The first is `LCommEthernet` with
 * `NetwordType` 3, built by `Http()` and driven through `RecvMsg` for GET and `FastSendMsg` for
 * form posts and file uploads. The second is `LCommWeb`, which reports through its `Completed` and
 * `Failed` events. Each test checks both what the client reads back (`HttpRespond`, the event
 * argument) and what StandIn recorded in `Device.Files` or `Device.Form`. Upload sources are
 * written into a temporary directory owned by the test instance.
 */
using System.IO;
using System.Linq;
using System.Text;
using DravoVio.Comm;
using Xunit;

namespace DravoVio.Tests.Comm
{
    /// <summary>
    /// HTTP through LCommEthernet (NetwordType 3: GET, form POST, multipart upload) and LCommWeb.
    /// </summary>
    public class HttpTests : StandInTest
    {
        private LCommEthernet Http(string path)
        {
            // `NetwordType` 3 selects HTTP. The request URL carries the host, the free port
            // StandIn bound for HTTP, and the page path.
            LCommEthernet ether = new LCommEthernet { NetwordType = 3 };
            ether.Http.HttpRequest = "http://" + Host + ":" + StandIn.ServeHttp() + path;
            Assert.True(ether.OpenConnect());
            return ether;
        }

        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own directory.
        /// `Dispose` deletes it recursively after `base.Dispose` has stopped StandIn.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;

        public override void Dispose()
        {
            base.Dispose();
            Directory.Delete(_dir, true);
        }

        private string TempFile(string name, string text)
        {
            File.WriteAllText(Path.Combine(_dir, name), text);
            return Path.Combine(_dir, name);
        }

        [Fact]
        public void LCommEthernet_GetReadsWholeBody()
        {
            // 300 tab-separated lines such as "V00007\t7\r\n", a body long enough to need several
            // reads before `HttpRespond` holds it whole.
            string text = string.Concat(Enumerable.Range(0, 300).Select(i => "V" + i.ToString("00000") + "\t" + i + "\r\n"));
            Device.Files["GensysFile.txt"] = Encoding.UTF8.GetBytes(text);
            LCommEthernet ether = Http("/GensysFile.txt");

            ether.RecvMsg();

            Assert.Equal(text, ether.Http.HttpRespond);
            // `RecvProgress` must reach 100 once the whole body is in.
            Assert.Equal((byte)100, ether.GetVariable("RecvProgress"));
        }

        [Fact]
        public void LCommEthernet_GetMissingFileAborts()
        {
            LCommEthernet ether = Http("/missing.txt");

            ether.RecvMsg();

            // A missing page leaves no body, sets `TransactionAbort` and drops the state back to
            // `NotConnect`.
            Assert.Null(ether.Http.HttpRespond);
            Assert.True(ether.Http.TransactionAbort);
            Assert.Equal(LCommEthernet.ConnState.NotConnect, ether.Http.State);
        }

        // "filenumber=" posts its number as one raw byte.
        [Theory]
        [InlineData("cre=1234", "cre", "1234")]
        [InlineData("filenumber=200", "filenumber", "\u00c8")]
        public void LCommEthernet_FormPostGivesStatusDescription(string data, string field, string value)
        {
            LCommEthernet ether = Http("/p001.htm");
            ether.Http.DataToPost = data;

            // `FastSendMsg` finishes the post before returning, since `HttpRespond` is checked
            // right after with no polling.
            ether.FastSendMsg();

            Assert.Equal("OK", ether.Http.HttpRespond);
            // `Device.Form` holds each field as StandIn decoded it. For "filenumber=200" that is
            // the single character 0xC8 (200).
            Assert.Equal(value, Device.Form[field]);
        }

        [Fact]
        public void LCommEthernet_UploadStoresFile()
        {
            LCommEthernet ether = Http("/s300.htm");
            // Setting `HttpPathFile` turns the send into a multipart upload. StandIn stores the
            // upload under the file's own name.
            ether.Http.HttpPathFile = TempFile("LastUpload.txt", "V01000\t5\r\n");

            ether.FastSendMsg();

            Assert.Equal("V01000\t5\r\n", Encoding.ASCII.GetString(Device.Files["LastUpload.txt"]));
            // The reply names the file and its size: "V01000\t5\r\n" is 6 + 1 + 1 + 2 = 10 bytes.
            Assert.Equal("LastUpload.txt: 10 bytes", ether.Http.HttpRespond);
        }

        [Fact]
        public void LCommWeb_GetCompletesWithBody()
        {
            Device.Files["A51_File.txt"] = Encoding.ASCII.GetBytes(new string('x', 3000));
            LCommWeb web = new LCommWeb();
            string result = null;
            // `Get` raises `Completed` before it returns, which is why `result` can be asserted
            // right after the call.
            web.Completed += text => result = text;

            web.Get("http://" + Host + ":" + StandIn.ServeHttp() + "/A51_File.txt");

            Assert.Equal(new string('x', 3000), result);
        }

        // "\u00b0" is two bytes in UTF-8, here split across the first two 1024-byte reads.
        [Fact]
        public void LCommWeb_GetKeepsUtf8Text()
        {
            string text = new string('x', 1023) + "\u00b0C";
            Device.Files["A51_File.txt"] = Encoding.UTF8.GetBytes(text);
            LCommWeb web = new LCommWeb();
            string result = null;
            web.Completed += content => result = content;

            web.Get("http://" + Host + ":" + StandIn.ServeHttp() + "/A51_File.txt");

            // The text matches only if the body is decoded as a whole. Decoding each 1024-byte
            // read on its own would split the two-byte character.
            Assert.Equal(text, result);
        }

        [Fact]
        public void LCommWeb_GetMissingFileFails()
        {
            LCommWeb web = new LCommWeb();
            int error = 0;
            web.Failed += errno => error = errno;

            web.Get("http://" + Host + ":" + StandIn.ServeHttp() + "/missing.txt");

            // A missing file is reported through `Failed` with code 2, and `Completed` is not
            // needed.
            Assert.Equal(2, error);
        }

        [Fact]
        public void LCommWeb_PostUploadsFile()
        {
            LCommWeb web = new LCommWeb();
            string result = null;
            web.Completed += text => result = text;

            web.Post("http://" + Host + ":" + StandIn.ServeHttp() + "/m360.htm", TempFile("param.txt", "V11005\t42"), "e");

            Assert.Equal("V11005\t42", Encoding.ASCII.GetString(Device.Files["param.txt"]));
            // The reply counts the stored bytes: "V11005\t42" is 6 + 1 + 2 = 9.
            Assert.Equal("param.txt: 9 bytes", result);
        }
    }
}
