/*
 * Builds formatters and defines the formatted pieces they return, each yielding its own text so
 * that a whole array can be joined into one display string.
 */
using System.Linq;

namespace Bellanex.MessageTypes
{
	public class MultiPartTextMessageFormatterFactory
	{
		public MultiPartTextMessageFormatter Create(ITextPartParameterResolver parameterResolver = null, IMultiPartTextMessageTemplateResolver externalMessageTemplateResolver = null)
		{
			return new MultiPartTextMessageFormatter(parameterResolver, externalMessageTemplateResolver);
		}
	}

	public class FormattedTextPart : IFormattedTextPart
	{
		public string Text { get; set; }

		public string GetText() => Text ?? string.Empty;
	}

	public class FormattedTextPart<T> : IFormattedTextPart where T : ITextPartParameter
	{
		public T Parameter { get; set; }
		public string FormattedText { get; set; }

		/// <summary>
		/// Prefers the resolver's output, then the parameter's own text, then empty, so this
		/// GetText never returns null.
		/// </summary>
		public string GetText() => FormattedText ?? Parameter?.Text ?? string.Empty;
	}

	public static class FormattedTextPartExtensions
	{
		/// <summary>
		/// Joins the pieces in array order. An empty array gives an empty string.
		/// </summary>
		public static string GetDisplayText(this IFormattedTextPart[] resolvedTextParts) => string.Concat(resolvedTextParts.Select(x => x.GetText()));
	}
}
