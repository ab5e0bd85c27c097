/*
 * Builds result objects on top of CloudDataEntity. Each non-empty constructor sets Tag to 0, then
 * Success and MessageInfo, and the longer overloads add RecordCount, Data and Value in that fixed
 * order.
 */
namespace Cloud.Public.Entity
{
    using Cloud.Public;
    using System.Runtime.CompilerServices;

    public class QmCloudDataEntity : CloudDataEntity
    {
        /// <summary>
        /// Sets nothing itself, so Tag keeps whatever CloudDataEntity gives it; only the other
        /// overloads force it to 0.
        /// </summary>
        public QmCloudDataEntity()
        {
        }

        public QmCloudDataEntity(bool _Success, string _MessageInfo)
        {
            base.Tag = 0;
            base.Success = _Success;
            base.MessageInfo = _MessageInfo;
        }

        public QmCloudDataEntity(bool _Success, string _MessageInfo, int _RecordCount)
        {
            base.Tag = 0;
            base.Success = _Success;
            base.MessageInfo = _MessageInfo;
            base.RecordCount = _RecordCount;
        }

        public QmCloudDataEntity(bool _Success, string _MessageInfo, int _RecordCount, string _Data)
        {
            base.Tag = 0;
            base.Success = _Success;
            base.MessageInfo = _MessageInfo;
            base.RecordCount = _RecordCount;
            base.Data = _Data;
        }

        public QmCloudDataEntity(bool _Success, string _MessageInfo, int _RecordCount, string _Data, string _Value)
        {
            base.Tag = 0;
            base.Success = _Success;
            base.MessageInfo = _MessageInfo;
            base.RecordCount = _RecordCount;
            base.Data = _Data;
            base.Value = _Value;
        }
    }
}
