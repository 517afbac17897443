/*
 * Pairs a shadow uid and its name with a Result flag that is written after construction. Result
 * starts as false until a caller sets it.
 */
namespace Caltavex.Backend.Server.Events.Shadows
{
    public class ShadowInsertInfo
    {
        private string shadowUid_;
        private string name_;
        private bool result_;

        public ShadowInsertInfo(string shadowUid, string name)
        {
            shadowUid_ = shadowUid;
            name_ = name;
        }

        public string ShadowUid
        {
            get { return shadowUid_; }
            set { shadowUid_ = value; }
        }
        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        public bool Result
        {
            get { return result_; }
            set { result_ = value; }
        }
    }
}
