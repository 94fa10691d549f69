/*
 * Base type for decoded server replies; error carries the server's error text.
 */
namespace Assets.Scripts.Main
{
    public class Response
    {
        public string error;


    }
}
