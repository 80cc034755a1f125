/*
 * Turns a multi-part text message into display pieces for one receiver. The formatter accepts only
 * version-1 messages and looks up their template, trying the injected resolver first and then the
 * shared default, before handing off to the static version-1 helper. That helper compares the
 * message's initial and target users with the receiver to build match flags. It then asks the
 * template for the parts that fit those flags and fills each part with literal text or a message
 * parameter. A null result means there is no usable template or part list, and the caller then
 * falls back to the message's raw text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellanex.MessageTypes
{
	public class MultiPartTextMessageFormatter
	{
		private IMultiPartTextMessageTemplateResolver _ExternalMessageTemplateResolver;
		private ITextPartParameterResolver _TextPartParameterResolver;

		internal MultiPartTextMessageFormatter(ITextPartParameterResolver parameterResolver = null, IMultiPartTextMessageTemplateResolver externalMessageTemplateResolver = null)
		{
			_TextPartParameterResolver = parameterResolver;
			_ExternalMessageTemplateResolver = externalMessageTemplateResolver;
		}

		/// <summary>
		/// Falls back to message.Text when no parts come back, for example for an unknown version
		/// or when no template is found.
		/// </summary>
		public string GetDisplayString(IMultiPartTextMessage message, long receiver_id)
		{ 
			var parts = GetFormattedTextParts(message, receiver_id);
			return parts?.GetDisplayText() ?? message.Text;
		}

		public IFormattedTextPart[] GetFormattedTextParts(IMultiPartTextMessage message, long receiver_id)
		{
			// Both the version byte and the runtime type must match; otherwise the method returns
			// null.
			if (message.Version == (byte)MultiPartTextMessage.Versions.Version_1 && message is MultiPartTextMessage_V1 message_V1)
			{
				var template = GetMessageTemplate(message.Template);
				if (template != null)
					return MultiPartTextMessageFormatter_V1.GetFormattedTextParts
					(
						message	: message_V1,
						template: template, 
						receiver_id	: receiver_id, 
						textPartParameterResolver: _TextPartParameterResolver
					);			
			}
			return null;
		}

		/// <summary>
		/// A null from the external resolver, or having no external resolver, falls through to the
		/// built-in resolver.
		/// </summary>
		private IMultiPartTextMessageTemplate GetMessageTemplate(string messageTemplate)
			=> _ExternalMessageTemplateResolver?.GetMessageTemplate(messageTemplate, MultiPartTextMessageTemplate.Versions.Version_1) 
			?? MessageTemplateResolver.MultiPartTextMessage.GetMessageTemplate(messageTemplate, MultiPartTextMessageTemplate.Versions.Version_1);
	}

	static class MultiPartTextMessageFormatter_V1
	{
		public static IFormattedTextPart[] GetFormattedTextParts(
			this MultiPartTextMessage_V1 message,
			IMultiPartTextMessageTemplate template, 
			long receiver_id, 
			ITextPartParameterResolver textPartParameterResolver)
		{
			MultiPartTextMessageTemplate_V1.TextPart[] parts = null;			
			// A null lookup result leaves the user id null.
			var initial_user = message.Parameters?.GetParameterWithExpectedType(MultiPartTextMessageConstants.ParameterNames.Initial_User, (long)Bellanex.Interfaces.UidType.User)?.Value;
			var target_user	 = message.Parameters?.GetParameterWithExpectedType(MultiPartTextMessageConstants.ParameterNames.Target_User, (long)Bellanex.Interfaces.UidType.User)?.Value;
			
			if (template.Version == (int)MultiPartTextMessageTemplate.Versions.Version_1 && template is MultiPartTextMessageTemplate_V1 template_V1)
			{
				var options = MultiPartTextMessageTemplate_V1.MatchConditions.Default;
				// ------------------------------------------------------------------ Initial_User
				if (initial_user.HasValue && initial_user != 0)
				{
					options |= (receiver_id == initial_user ? MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Matched : MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Not_Matched);
				}
				else //if no initial user defined, mark it as any
					options |= MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Unknown;
								
				// ------------------------------------------------------------------ Target_User
				if (target_user.HasValue && target_user != 0)
				{
					options |= (receiver_id == target_user ? MultiPartTextMessageTemplate_V1.MatchConditions.TargetUser_Matched : MultiPartTextMessageTemplate_V1.MatchConditions.TargetUser_Not_Matched);
				}
				else
					throw new ArgumentException("The parameter \"Target_User\" is missing");

				// ------------------------------------------------------------------
				parts = template_V1.GetTextParts(options);
				// Null parts mean that no template entry fits the flags, and the method then
				// returns null.
				if (parts != null)
				{
					return parts.GetFormattedTextParts(message.Parameters, textPartParameterResolver);
				}
			}
			return null;
		}

		/// <summary>
		/// Builds one piece per template part, keeping their order, so the joined text follows the
		/// template layout. The parameters dictionary is read whenever a part names a parameter.
		/// </summary>
		public static IFormattedTextPart[] GetFormattedTextParts(this MultiPartTextMessageTemplate_V1.TextPart[] textParts, Dictionary<string, TextPartParameter_V1> parameters, ITextPartParameterResolver parameterResolver)
		{
			var list = new List<IFormattedTextPart>();
			foreach (var tp in textParts)
			{
				if (tp.Parameter != null)
				{
					// A named parameter found in the message wins. The resolver's output is stored
					// next to it, or null when there is no resolver, in which case GetText shows
					// the parameter's own text.
					if (parameters.ContainsKey(tp.Parameter))
					{
						var param = parameters[tp.Parameter];
						list.Add(new FormattedTextPart<TextPartParameter_V1>
						{
							Parameter = param,
							FormattedText = 
							(
								parameterResolver != null ?
								parameterResolver.ResolveParameter(param)
								:
								null
							)
						});
					}
					else if (tp.Text != null)
					{
						// An absent parameter falls back to the part's literal Text. If there is
						// neither, an exception is thrown.
						list.Add(new FormattedTextPart { Text = tp.Text });
					}
					else
						throw new ArgumentNullException($"parameter \"{tp.Parameter}\" is not defined");
				}
				else
				{
					// A plain part carries only its literal Text. If that Text is null, it reads
					// as empty.
					list.Add(new FormattedTextPart { Text = tp.Text });
				}
			}
			return list.ToArray();
		}
	}

	/// <summary>
	/// Optional hook that turns a parameter into display text. Returning null keeps the parameter's
	/// own text.
	/// </summary>
	public interface ITextPartParameterResolver
	{
		string ResolveParameter(ITextPartParameter parameter);
	}

	public interface IFormattedTextPart
	{
		string GetText();
	}
}
