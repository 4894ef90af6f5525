/*
 * Describes one failed service call by HTTP code and status, error code, message and detail
 * strings keyed by name.
 */
using System.Collections.Generic;

namespace PlayFab
{
    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }
}
