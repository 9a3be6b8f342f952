// Stand-in for the Realm package's Realms.RealmObject: the base class of every object kept in a
// Realm. Here it is a plain object; the store (see Realm.cs) persists its settable public
// properties.
namespace Realms
{
    public class RealmObject
    {
    }
}
