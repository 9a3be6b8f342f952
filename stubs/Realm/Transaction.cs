// Stand-in for the Realm package's Realms.Transaction: a write transaction of a Realm (see
// Realm.cs). Commit makes its changes visible and durable; Dispose without Commit rolls them back.
using System;

namespace Realms
{
    public class Transaction : IDisposable
    {
        Realm _realm;

        internal Transaction(Realm realm)
        {
            _realm = realm;
        }

        /// <summary>Saves the transaction's changes; the transaction is over afterwards.</summary>
        public void Commit()
        {
            var realm = _realm ?? throw new InvalidOperationException("The transaction has already been committed or rolled back.");
            _realm = null;
            realm.EndWrite(true);
        }

        /// <summary>Rolls back the changes when the transaction was not committed.</summary>
        public void Dispose()
        {
            var realm = _realm;
            _realm = null;
            realm?.EndWrite(false);
        }
    }
}
