/*
 * IsEmpty throws ArgumentNullException for a null reference instead of treating it as empty, and
 * otherwise defers to ContentReference.IsNullOrEmpty.
 */
using System;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Extensions
{
	public static class ContentReferenceExtensions
	{
		public static bool IsEmpty(this ContentReference contentReference)
		{
			if (contentReference == null)
			{
				throw new ArgumentNullException(nameof(contentReference));
			}

			return ContentReference.IsNullOrEmpty(contentReference);
		}
	}
}
