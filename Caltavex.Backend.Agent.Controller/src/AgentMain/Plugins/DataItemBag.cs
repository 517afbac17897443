/*
 * Holds one parsed data item: its RawBytes content, a Context of name/value information, and an
 * optional Text. The parameterless constructor leaves Bytes and Context unset for callers to fill
 * in.
 */
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
	public class DataItemBag
	{
		private RawBytes _bytes;
		private Context _context;
		private string _text;

		public DataItemBag(RawBytes data, Context context)
		{
			_bytes = data;
			_context = context;
			_text = null;
		}

		public DataItemBag()
		{
			_text = null;
		}

		public Context Context
		{
			get { return _context; }
			set { _context = value; }
		}

		public RawBytes Bytes
		{
			get { return _bytes; }
			set { _bytes = value; }
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}
	}
}
