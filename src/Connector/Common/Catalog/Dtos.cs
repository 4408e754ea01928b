using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Common.Catalog
{
    public interface IStoreDto
    {
        string RecordId { get; }
    }

    public interface ICategoryNodeDto
    {
        string RecordId { get; }
        string Name { get; }
        /// <summary>
        /// The record id of the parent category; null at the top.
        /// </summary>
        string ParentCategory { get; }
        IEnumerable<IPropertyDto> Properties { get; }
    }

    public interface ICategoryNodeDeletionDto
    {
        string RecordId { get; }
    }

    public interface IProductDto
    {
        string Name { get; }
        IEnumerable<IVariationDto> Variations { get; }
    }

    public interface IVariationDto
    {
        string RecordId { get; }
        IEnumerable<IPropertyDto> Properties { get; }
    }

    public interface IPropertyDto
    {
        string KeyName { get; }
        PropertyType PropertyType { get; }
        IPropertyValue Value { get; }
    }

    /// <summary>
    /// A property value per language.
    /// </summary>
    public interface IPropertyValue
    {
        /// <summary>
        /// Null when the value is missing in that language.
        /// </summary>
        object Get(string language);
    }

    /// <summary>
    /// One media file of an entry: the entry's record id and the file's address.
    /// </summary>
    public interface IEntryMediaDto
    {
        string ParentRecordId { get; }
        string Url { get; }
    }

    public interface IMediaDeletionDto
    {
        string ParentRecordId { get; }
        string Url { get; }
    }
}
