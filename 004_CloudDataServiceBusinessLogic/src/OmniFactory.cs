/*
 * Maps an OmniBusinessType to the matching OmniChannelBusiness subclass, built around the given
 * BaseBusiness. The result is kept in a field: a type that no case matches returns the instance
 * from an earlier call on the same factory, or null on the first call.
 */
using Cloud.DataService.DataAccess;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.finance;
using Cloud.Public.BusinessLogic;
using Cloud.Public.DataAccess.system;
using Cloud.Domain.BusinessLogic;
using Cloud.Public.BusinessLogic.domain;

namespace Cloud.DataService.BusinessLogic
{
    public class OmniFactory
    {

        private OmniChannelBusiness instance = null;

        /// <summary>
        /// Each call with a matched type replaces the stored instance and returns a new object.
        /// </summary>
        public OmniChannelBusiness CreateInstance(BaseBusiness self,OmniBusinessType type)
        {
            switch (type)
            {
                case OmniBusinessType.QueHuo:
                    {
                            instance = new OmniChannelQueHuo(self);
                    }
                    break;

                case OmniBusinessType.JieHuo:
                    {
                            instance = new OmniChannelJieHuo(self);
                    }
                    break;
                case OmniBusinessType.BuHuo:
                    {
                        instance = new OmniChannelBuHuo(self);
                    }
                    break;
            }

            return instance;
        }

    }
}
