/*
 * Maps the short metadata hint names to the context parameter names used for them elsewhere; any
 * other string passes through unchanged, so unknown hints are not rejected.
 */
namespace Caltavex.Backend.Agent.Controller.Policy
{
    public static class MetaDataHints
    {
        public const string Author = "Author";
        public const string Size = "Size";
        public const string Company = "Company";
        public const string Title = "Title";
        public const string Template = "Template";
        public const string Subject = "Subject";

        public static string ToContextParam(string hint)
        {
	        switch(hint)
	        {
	            case Author	:	return "AuthorUserName";
	            case Size	:	return "DataSize";
	            case Company: 	return "FileCompany";
                case Title	:	return "FileTitle";
	            case Template: return "FileTemplate";
	            case Subject :	return "FileSubject";
	            // Passes through null, empty and unknown hints as given, so callers can use the
	            // result directly.
	            default		:	return hint;
	        }
        }
    }
}
