/*
 * Declares a public class with no members, state or behaviour.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.domain
{
    public class BLFromczrefEntity
    {
    }
}
