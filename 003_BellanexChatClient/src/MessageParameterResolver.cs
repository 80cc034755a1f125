/*
 * Turns a message text parameter into display text: version-1 parameters naming a user or school
 * are looked up through the client, and a lookup that yields null, any other type, or a
 * non-version-1 parameter falls back to the parameter's own text.
 */
using System;
using Bellanex.MessageTypes;
using Bellanex.Models.Common;
using Bellanex.Models;

namespace Bellanex.ChatClient
{
    public class MessageParameterResolver : ITextPartParameterResolver
    {
        private ViewModelClient Client { get; }
        public MessageParameterResolver(ViewModelClient client)
        {
            Client = client;
        }

        public string ResolveParameter(ITextPartParameter parameter)
        {
            if (parameter is TextPartParameter_V1 p)
            {
                // Type is held as a long, so each enum case is cast to long before comparing.
                switch (p.Type)
                {
                    case (long)ParameterType.UID:
                        return Client.GetUserDisplayName(p.Value) ?? p.Text;
                    case (long)ParameterType.SchoolID:
                        return Client.GetSchool(p.Value)?.DisplayName ?? p.Text;
                    default:
                        return p.Text;
                }
            }
            return parameter.Text;
        }
    }
}
