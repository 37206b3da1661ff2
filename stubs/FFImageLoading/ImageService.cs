// Stand-in of FFImageLoading's ImageService (Xamarin.FFImageLoading, not served): the chain
// LoadStream(...).DownSample(n).AsJPGStreamAsync() hands the loaded stream on unchanged (no
// down-sampling or re-encoding).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public Work.TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new Work.TaskParameter(stream);
    }
}

namespace FFImageLoading.Work
{
    public class TaskParameter
    {
        readonly Func<CancellationToken, Task<Stream>> stream;

        public TaskParameter(Func<CancellationToken, Task<Stream>> stream) => this.stream = stream;

        public TaskParameter DownSample(int width = 0, int height = 0) => this;

        public Task<Stream> AsJPGStreamAsync(int quality = 90) => stream(CancellationToken.None);
    }
}
