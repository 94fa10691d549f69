/*
 * The serializable base of every payload here. AppIdentifier is set to a fixed string on each new
 * instance.
 */
using System;

namespace Assets.Scripts.Model {

    [Serializable]
    public class Model {
        public string AppIdentifier = "YOUR_APP_IDENTIFIER";

        public string ServerVersion;

        public DateTime Modified;

        public string Error;
    }
}
