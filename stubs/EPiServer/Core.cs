// Stand-in for the Optimizely CMS API (EPiServer.Core, EPiServer.Framework.Blobs): content references, content with properties, folders, media and their binary data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using EPiServer.Framework.Blobs;

namespace EPiServer.Core
{
    public class ContentReference : IEquatable<ContentReference>
    {
        public static readonly ContentReference EmptyReference = new ContentReference(0);
        public static readonly ContentReference GlobalAssetsRoot = new ContentReference(2);

        public ContentReference(int id)
        {
            ID = id;
        }

        public int ID { get; }

        public static bool IsNullOrEmpty(ContentReference contentReference) => contentReference == null || contentReference.ID == 0;

        /// <summary>
        /// Equality and the hash code use ID alone in this stub. Optimizely's ContentReference also
        /// compares the version (WorkID) and the provider name, so two versions of one item are
        /// equal here but not there.
        /// </summary>
        public bool Equals(ContentReference other) => other != null && other.ID == ID;

        public override bool Equals(object obj) => Equals(obj as ContentReference);

        public override int GetHashCode() => ID;

        public override string ToString() => ID.ToString(CultureInfo.InvariantCulture);
    }

    public interface IContentData
    {
        PropertyDataCollection Property { get; }
    }

    public interface IContent : IContentData
    {
        ContentReference ContentLink { get; set; }
        ContentReference ParentLink { get; set; }
        Guid ContentGuid { get; set; }
        string Name { get; set; }
    }

    public enum PropertyDataType
    {
        Number,
        FloatNumber,
        Date,
        String,
        LongString,
        Boolean
    }

    /// <summary>
    /// One property of a content item: a public property that its content type declares.
    /// </summary>
    public class PropertyData
    {
        private readonly ContentData _owner;
        private readonly PropertyInfo _info;

        public PropertyData(ContentData owner, PropertyInfo info)
        {
            _owner = owner;
            _info = info;
        }

        public string Name => _info.Name;

        public PropertyDataType Type
        {
            get
            {
                var type = Nullable.GetUnderlyingType(_info.PropertyType) ?? _info.PropertyType;
                if (type == typeof(bool)) return PropertyDataType.Boolean;
                if (type == typeof(int) || type == typeof(long)) return PropertyDataType.Number;
                if (type == typeof(double) || type == typeof(decimal)) return PropertyDataType.FloatNumber;
                if (type == typeof(DateTime)) return PropertyDataType.Date;
                return PropertyDataType.LongString;
            }
        }

        public object Value
        {
            get => _info.GetValue(_owner);
            set
            {
                var type = Nullable.GetUnderlyingType(_info.PropertyType) ?? _info.PropertyType;
                _info.SetValue(_owner, value is IConvertible && value.GetType() != type ? System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture) : value);
            }
        }
    }

    public class PropertyDataCollection
    {
        private readonly ContentData _owner;

        public PropertyDataCollection(ContentData owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The properties of a content type are those its own classes declare, outside this stand-in.
        /// </summary>
        public PropertyData this[string name]
        {
            get
            {
                var info = _owner.GetType().GetProperty(name);
                return info == null || info.DeclaringType.Assembly == typeof(ContentData).Assembly || !info.CanWrite
                    ? null
                    : new PropertyData(_owner, info);
            }
        }
    }

    public abstract class ContentData : IContentData
    {
        public PropertyDataCollection Property => new PropertyDataCollection(this);

        public void SetValue(string name, object value)
        {
            Property[name].Value = value;
        }

        public virtual object CreateWritableClone() => MemberwiseClone();
    }

    public abstract class ContentBase : ContentData, IContent
    {
        public ContentReference ContentLink { get; set; } = ContentReference.EmptyReference;
        public ContentReference ParentLink { get; set; }
        public Guid ContentGuid { get; set; }
        public string Name { get; set; }
    }

    public class ContentFolder : ContentBase
    {
    }

    public class MediaData : ContentBase
    {
        public Blob BinaryData { get; set; }
        public Uri BinaryDataContainer => new Uri($"blob://default/{ContentGuid:N}/");
    }

    public interface ILanguageSelector
    {
        CultureInfo Language { get; }
    }

    public class LanguageSelectorFactory
    {
        public ILanguageSelector Create(string language) => new LanguageSelector(CultureInfo.GetCultureInfo(language));

        private class LanguageSelector : ILanguageSelector
        {
            public LanguageSelector(CultureInfo language)
            {
                Language = language;
            }

            public CultureInfo Language { get; }
        }
    }
}

namespace EPiServer.Framework.Blobs
{
    /// <summary>
    /// Binary data kept in memory.
    /// </summary>
    public class Blob
    {
        private byte[] _bytes = Array.Empty<byte>();

        public void Write(Stream data)
        {
            var copy = new MemoryStream();
            data.CopyTo(copy);
            _bytes = copy.ToArray();
        }

        public Stream OpenRead() => new MemoryStream(_bytes, false);
    }

    public interface IBlobFactory
    {
        Blob CreateBlob(Uri id, string extension);
    }

    public class InMemoryBlobFactory : IBlobFactory
    {
        /// <summary>
        /// The id and extension are ignored in this stub and the blob exists only in memory,
        /// whereas Optimizely's blob factory creates a blob addressed by the given id in its blob
        /// provider.
        /// </summary>
        public Blob CreateBlob(Uri id, string extension) => new Blob();
    }
}
