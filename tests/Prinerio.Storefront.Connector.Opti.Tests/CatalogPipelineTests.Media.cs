/*
 * Exercises the media part of the catalog pipeline against a local HTTP server whose response body
 * for each path is "file " plus that path. Each test first saves a Shirts category under the
 * catalog with Pants beneath it, then synchronizes the English media tree. It then runs
 * transformers and writers resolved from _module, each with a fresh ImportContext. Together the
 * tests cover where media land (folders mirroring the categories under a Shop folder below the
 * global assets root), reuse of media for a repeated URL, and fallback for categories without a
 * folder. They also cover deletion lookup, folder renaming and rejection of an unsupported URL
 * scheme.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Opti.Catalog;
using Xunit;

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    public partial class CatalogPipelineTests : IDisposable
    {
        /// <summary>
        /// One record type serves both import and deletion. In the deletion test, ParentRecordId
        /// carries the owning category's code ("pants").
        /// </summary>
        public class Media : IEntryMediaDto, IMediaDeletionDto
        {
            public string ParentRecordId { get; set; }
            public string Url { get; set; }
        }

        /// <summary>
        /// The media content type the tests ask the pipeline to create. It adds no properties to
        /// MediaData.
        /// </summary>
        public class Image : MediaData, IMediaItem
        {
        }

        /// <summary>
        /// Answers every path with "file {path}", on a free port of 127.0.0.1.
        /// </summary>
        public sealed class FileServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public FileServer()
            {
                // Binding port 0 lets the OS choose a free port. The probe is stopped before
                // HttpListener binds the same port on 127.0.0.1.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                _listener.Prefixes.Add(Address);
                _listener.Start();
                // Requests are served one at a time. A request for /img/front.jpg gets the body
                // "file /img/front.jpg", which the first test reads back from the stored blob.
                // Closing the listener in Dispose makes GetContextAsync throw, which ends the
                // loop.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        var context = await _listener.GetContextAsync();
                        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("file " + context.Request.Url.AbsolutePath));
                        context.Response.Close();
                    }
                });
            }

            public string Address { get; }

            public void Dispose() => _listener.Close();
        }

        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own server,
        /// which Dispose closes.
        /// </summary>
        private readonly FileServer _files = new FileServer();
        private readonly ILanguageSelector _english = new LanguageSelectorFactory().Create("en");

        public void Dispose() => _files.Dispose();

        /// <summary>
        /// Pants is nested under Shirts, which sits under the saved catalog. Synchronizing
        /// afterwards gives both a folder, whereas a category saved after this call (as in the hats
        /// test) has none.
        /// </summary>
        private (FashionNode Shirts, FashionNode Pants) SaveSynchronizedCategories()
        {
            var shirts = Save(new FashionNode { Code = "shirts", Name = "Shirts" }, SaveCatalog().ContentLink);
            var pants = Save(new FashionNode { Code = "pants", Name = "Pants" }, shirts.ContentLink);
            _module.GetInstance<IMediaHierarchyService>().SynchronizeMediaTree(_english);
            return (shirts, pants);
        }

        /// <summary>
        /// Pairs the given entry with one media record whose URL points at the file server, e.g.
        /// path "a.jpg" becomes Address + "a.jpg".
        /// </summary>
        private TransformedItem<Media, TEntry>[] MediaOf<TEntry>(TEntry entry, string path) =>
            new[] { new TransformedItem<Media, TEntry>(new Media { Url = _files.Address + path }, entry) };

        /// <summary>
        /// The writer receives the transformer's output under the same context. Single throws
        /// unless exactly one item is written, so each call must write one media.
        /// </summary>
        private Image WriteCategoryMedia(FashionNode category, string path)
        {
            var context = new ImportContext("en");
            var transformed = _module.GetInstance<CategoryMediaTransformer<Media, FashionNode, Image>>().Transform(context, MediaOf(category, path), _profiling);
            return _module.GetInstance<CategoryMediaWriter<Media, FashionNode, Image>>().Write(context, transformed, _profiling).Single().Target;
        }

        private string NameOf(ContentReference link) => _repository.Get<IContent>(link).Name;

        /// <summary>
        /// The second write of the same URL must return the first content rather than a new one.
        /// The asserts walk Pants, then Shirts, then the Shop folder, then the global assets root.
        /// They also check that the name is the URL's last segment and that the blob holds the
        /// server's body.
        /// </summary>
        [Fact]
        public void CategoryMediaLandsInTheFolderMirroringTheCategoryAndIsReused()
        {
            var (_, pants) = SaveSynchronizedCategories();

            var first = WriteCategoryMedia(pants, "img/front.jpg");
            var second = WriteCategoryMedia(pants, "img/front.jpg");

            var folder = _repository.Get<ContentFolder>(first.ParentLink);
            var shirtsFolder = _repository.Get<ContentFolder>(folder.ParentLink);
            Assert.Equal(("Pants", "Shirts", "Shop"), (folder.Name, shirtsFolder.Name, NameOf(shirtsFolder.ParentLink)));
            Assert.Equal(ContentReference.GlobalAssetsRoot, _repository.Get<ContentFolder>(shirtsFolder.ParentLink).ParentLink);
            Assert.Equal(new[] { first.ContentLink }, _repository.GetChildren<Image>(folder.ContentLink, null).Select(x => x.ContentLink));
            Assert.Equal(first.ContentLink, second.ContentLink);
            Assert.Equal("front.jpg", second.Name);
            Assert.Equal("file /img/front.jpg", new StreamReader(_repository.Get<Image>(first.ContentLink).BinaryData.OpenRead()).ReadToEnd());
        }

        /// <summary>
        /// Only the transformer runs here. Its target already has the Pants folder as parent before
        /// any writer is involved.
        /// </summary>
        [Fact]
        public void VariationMediaIsCreatedInTheFolderOfItsCategory()
        {
            var (_, pants) = SaveSynchronizedCategories();
            var variation = Save(new FashionVariation { Code = "v-red" }, pants.ContentLink);

            var media = _module.GetInstance<VariationMediaTransformer<Media, FashionVariation, Image>>()
                .Transform(new ImportContext("en"), MediaOf(variation, "red.png"), _profiling).Single().Target;

            Assert.Equal("Pants", NameOf(media.ParentLink));
        }

        /// <summary>
        /// Hats is saved after synchronization, so it has no mapped folder. Its media folder must
        /// then sit directly under the global assets root.
        /// </summary>
        [Fact]
        public void MediaOfACategoryWithoutFolderLandsInTheRootFolder()
        {
            var (shirts, _) = SaveSynchronizedCategories();
            var hats = Save(new FashionNode { Code = "hats", Name = "Hats" }, shirts.ContentLink);

            var media = WriteCategoryMedia(hats, "hat.jpg");

            Assert.Equal(ContentReference.GlobalAssetsRoot, _repository.Get<ContentFolder>(media.ParentLink).ParentLink);
        }

        /// <summary>
        /// a.jpg and b.jpg exist while c.jpg was never written. Only a.jpg's content is returned:
        /// c.jpg is skipped and b.jpg, not named, stays out.
        /// </summary>
        [Fact]
        public void DeletionGivesTheNamedMediaAndSkipsUnknownOnes()
        {
            var (_, pants) = SaveSynchronizedCategories();
            var media = WriteCategoryMedia(pants, "a.jpg");
            WriteCategoryMedia(pants, "b.jpg");

            var deletions = new[] { new Media { ParentRecordId = "pants", Url = _files.Address + "c.jpg" }, new Media { ParentRecordId = "pants", Url = _files.Address + "a.jpg" } };
            var targets = _module.GetInstance<CategoryMediaDeletionTransformer<Media, FashionNode, Image>>().Transform(new ImportContext("en"), deletions, _profiling);

            Assert.Equal(new[] { media.ContentLink }, targets.Select(x => x.Target.ContentLink));
        }

        /// <summary>
        /// Renaming Shirts and resynchronizing must rename the existing folder in place. The same
        /// link is checked both for its new name and in the category-to-folder mapping.
        /// </summary>
        [Fact]
        public void SynchronizingRenamesTheFolderOfARenamedCategory()
        {
            var (shirts, _) = SaveSynchronizedCategories();
            var folder = WriteCategoryMedia(shirts, "a.jpg").ParentLink;

            shirts.Name = "Tops";
            Save(shirts, shirts.ParentLink);
            _module.GetInstance<IMediaHierarchyService>().SynchronizeMediaTree(_english);

            Assert.Equal("Tops", NameOf(folder));
            Assert.Equal(folder, _module.GetInstance<IMediaHierarchyService>().GetCategoryToContentFolderMapping(_english)[shirts.ContentLink]);
        }

        /// <summary>
        /// ToList forces the result to be enumerated, so the exception surfaces inside
        /// Assert.Throws even if Transform runs lazily.
        /// </summary>
        [Fact]
        public void AnAddressThatNoDownloaderTakesFails()
        {
            var (shirts, _) = SaveSynchronizedCategories();

            Assert.Throws<NotSupportedException>(() => _module.GetInstance<CategoryMediaTransformer<Media, FashionNode, Image>>()
                .Transform(new ImportContext("en"), new[] { new TransformedItem<Media, FashionNode>(new Media { Url = "ftp://127.0.0.1/a.jpg" }, shirts) }, _profiling).ToList());
        }
    }
}
