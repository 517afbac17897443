namespace Xceed.Utils.Collections { internal class P {} }
namespace Xceed.Utils.Graphics { internal class P {} }
