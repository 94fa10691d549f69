/*
 * A serializable model that adds a single Token string to the base fields.
 */
using System;

namespace Assets.Scripts.Model
{
    [Serializable]
    public class Auth : Model
    {
        public string Token;
    }
}
