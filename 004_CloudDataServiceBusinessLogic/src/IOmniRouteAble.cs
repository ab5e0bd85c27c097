/*
 * Declares three omni business kinds and a contract of six operations, each returning a
 * CloudDataEntity.
 */
using Cloud.Public;

namespace Cloud.DataService.BusinessLogic
{
    public enum OmniBusinessType
    {
        QueHuo,
        JieHuo,
        BuHuo
    }
    public interface IOmniRouteAble
    {
        CloudDataEntity PrepareData();
        CloudDataEntity Route();
        CloudDataEntity Esc();
        CloudDataEntity ReRouteWhole();
        CloudDataEntity ReRouteSell();
        CloudDataEntity Reject();
    }

}
