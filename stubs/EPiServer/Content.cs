// Stand-in for the Optimizely CMS content API (EPiServer, EPiServer.DataAccess, EPiServer.Security): an in-memory content store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;

namespace EPiServer
{
    public interface IContentLoader
    {
        T Get<T>(ContentReference contentLink);
        IEnumerable<T> GetChildren<T>(ContentReference contentLink, CultureInfo language);
        bool TryGet<T>(Guid contentGuid, CultureInfo language, out T content);
    }

    public interface IContentRepository : IContentLoader
    {
        T GetDefault<T>(ContentReference parentLink, CultureInfo language) where T : IContentData;
        ContentReference Save(IContent content, SaveAction action, AccessLevel access);
    }

    /// <summary>
    /// Keeps one version of each item; saving stores a copy, so what a caller holds is its own clone.
    /// </summary>
    public class InMemoryContentRepository : IContentRepository
    {
        private readonly Dictionary<ContentReference, IContent> _items = new Dictionary<ContentReference, IContent>();
        private int _lastId = 100;

        public T Get<T>(ContentReference contentLink)
        {
            lock (_items)
            {
                if (contentLink == null || !_items.TryGetValue(contentLink, out var content))
                {
                    throw new ContentNotFoundException(contentLink);
                }

                // In this stub, a stored item of another type throws InvalidCastException here,
                // whereas Optimizely throws TypeMismatchException.
                return (T)content;
            }
        }

        /// <summary>
        /// The language argument is ignored in this stub, both here and in TryGet. Optimizely
        /// returns the content of the given language branch.
        /// </summary>
        public IEnumerable<T> GetChildren<T>(ContentReference contentLink, CultureInfo language)
        {
            lock (_items)
            {
                return _items.Values.Where(x => contentLink.Equals(x.ParentLink)).OrderBy(x => x.ContentLink.ID).OfType<T>().ToList();
            }
        }

        public bool TryGet<T>(Guid contentGuid, CultureInfo language, out T content)
        {
            lock (_items)
            {
                content = _items.Values.Where(x => x.ContentGuid == contentGuid).OfType<T>().FirstOrDefault();
                return content != null;
            }
        }

        public T GetDefault<T>(ContentReference parentLink, CultureInfo language) where T : IContentData
        {
            var content = Activator.CreateInstance<T>();
            ((IContent)content).ParentLink = parentLink;
            return content;
        }

        /// <summary>
        /// Action and access level are ignored in this stub: each save replaces the one stored copy
        /// and no rights are checked. Optimizely checks access and keeps separate versions for Save
        /// and Publish.
        /// </summary>
        public ContentReference Save(IContent content, SaveAction action, AccessLevel access)
        {
            lock (_items)
            {
                if (ContentReference.IsNullOrEmpty(content.ContentLink))
                {
                    content.ContentLink = new ContentReference(++_lastId);
                }

                if (content.ContentGuid == Guid.Empty)
                {
                    content.ContentGuid = Guid.NewGuid();
                }

                _items[content.ContentLink] = (IContent)((ContentData)content).CreateWritableClone();
                return content.ContentLink;
            }
        }
    }

    public class ContentNotFoundException : Exception
    {
        public ContentNotFoundException(ContentReference contentLink) : base($"Content with id {contentLink} was not found")
        {
        }
    }
}

namespace EPiServer.DataAccess
{
    public enum SaveAction
    {
        Save,
        Publish
    }
}

namespace EPiServer.Security
{
    public enum AccessLevel
    {
        NoAccess,
        Read,
        FullAccess
    }
}
