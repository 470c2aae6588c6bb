/*
 * Holds the tokens, expiry and user name of one login session.
 */
using System;

namespace SyreRia.service
{
    public class Authentication
    {
        private string token;
        private string csrfToken;
        private DateTime expires;
        private string username;

        public string Token
        {
            get => token;
            set => token = value;
        }

        public string CsrfToken
        {
            get => csrfToken;
            set => csrfToken = value;
        }

        public DateTime Expires
        {
            get => expires;
            set => expires = value;
        }

        public string Username
        {
            get => username;
            set => username = value;
        }

        /// <summary>
        /// Logged in means a non-empty token and an expiry later than the start of today. Expires
        /// defaults to DateTime.MinValue, so this stays false until Expires is set.
        /// </summary>
        public Boolean isLoggedIn()
        {
            return !string.IsNullOrEmpty(Token) && Expires > DateTime.Today;
        }
    }
}
