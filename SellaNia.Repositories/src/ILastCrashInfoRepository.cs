/*
 * Declares synchronous read and save of a single stored last-crash record.
 */
using SellaNia.Data.DataObjects;

namespace SellaNia.Repositories
{
    public interface ILastCrashInfoRepository
    {
        LastCrashInfoDbo GetLastCrash();
        void Save(LastCrashInfoDbo item);
    }
}
