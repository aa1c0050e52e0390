/*
 * Reads JWT bearer tokens and checks their expiry against the current UTC time. ReadToken rejects
 * tokens that are already expired, while IsExpired adds a safety margin.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;

namespace AI.Enterprise.Security.Jwt
{
    public interface ITokenReader
    {
        /// <summary>
        /// Reads a bearer token; a malformed token throws ArgumentException and an expired one
        /// SecurityTokenExpiredException.
        /// </summary>
        JwtSecurityToken ReadToken(string token);

        bool IsExpired(string token);
    }

    public class TokenReader : ITokenReader
    {
        /// <summary>
        /// One handler instance is shared by both methods.
        /// </summary>
        private readonly JwtSecurityTokenHandler _handler = new();

        public JwtSecurityToken ReadToken(string token)
        {
            var jwt = _handler.ReadJwtToken(token);
            // ValidTo is DateTime.MinValue when the token has no exp claim, and such a token is
            // never treated as expired.
            if (jwt.ValidTo != DateTime.MinValue && jwt.ValidTo < DateTime.UtcNow)
                throw new SecurityTokenExpiredException($"The token expired at {jwt.ValidTo:O}") { Expires = jwt.ValidTo };

            return jwt;
        }

        public bool IsExpired(string token)
        {
            var validTo = _handler.ReadJwtToken(token).ValidTo;
            // A 30-second margin applies. A token valid for 20 more seconds counts as expired
            // here, even though ReadToken still accepts it.
            return validTo != DateTime.MinValue && validTo < DateTime.UtcNow.AddSeconds(30);
        }
    }
}
