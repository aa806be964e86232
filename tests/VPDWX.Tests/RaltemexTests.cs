using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RALTEMEX;
using RALTEMEXServer;
using Xunit;

namespace VPDWX.Tests
{
    public class RaltemexTests
    {
        [Fact]
        public void ListsTheUsbLayersCamerasWithTheirResolutions()
        {
            var info = CameraManager.Instance.GetCameraInfoList().Single();

            Assert.Equal("Simulated UVC Camera", info.Name);
            Assert.Equal(new[] { "640x480 30 MJPG", "1280x720 30 MJPG" },
                info.Resolutions.Select(r => $"{r.Width}x{r.Height} {r.Fps} {r.FourCC}"));
            Assert.Equal(info.SymbolicLink, CameraManager.Instance.GetCameraInfo(info.Id).SymbolicLink);
        }

        // Camera.Open touches WPF (Application) and MMFAccessor reads the 11 MB structs that Mono does
        // not load, so this follows Open as far as Mono runs it: the server stand-in started in this
        // process (Mono shares named memory and events only within one) with Open's arguments, and
        // Camera's pipe client connecting to it and reading its READY.
        [Fact]
        public async Task OpensACameraThroughTheServerUntilItIsReady()
        {
            var info = CameraManager.Instance.GetCameraInfoList().Single();
            var mode = info.Resolutions.Last();
            var arguments = new[] { info.Index, ((int)CameraManager.Instance.ApiPreference).ToString(), mode.Fps.ToString(),
                mode.Width.ToString(), mode.Height.ToString(), Utility.StringToFourCC(mode.FourCC).ToString(), info.Id };
            var server = Task.Run(() => CameraServer.Main(arguments));
            var pipe = new NamedPipeClient { Id = info.Id };
            var replies = new List<string>();
            pipe.RecieveEvent += reply => { replies.Add(reply); return Task.CompletedTask; };

            // The server makes its pipes on a pool thread, which a slow machine may start late:
            // the client connects again (up to 30 times, a second each) until they are there.
            for (int tries = 1; ; tries++)
            {
                try
                {
                    pipe.Connect();
                    break;
                }
                catch (TimeoutException) when (tries < 30)
                {
                }
            }
            while (replies.Count == 0 && await pipe.ReadCommandAsync(CancellationToken.None)) { }

            Assert.Equal(new[] { "READY\n" }, replies);
            Assert.True(pipe.IsConnected);
            pipe.Close();
            await server;
        }

        [Fact]
        public void OpenFailsWhenNoServerAnswers()
        {
            var pipe = new NamedPipeClient { Id = "no server" };

            Assert.Throws<TimeoutException>(() => pipe.Connect());
            Assert.False(pipe.IsConnected);
        }
    }
}
