/*
 * Declares synchronous read by Guid and save of one user detail record.
 */
using SellaNia.Data.DataObjects;
using System;

namespace SellaNia.Repositories
{
    public interface IUserDetailRepository
    {
        UserDetailDbo GetUserDetail(Guid id);
        void Save(UserDetailDbo userDetail);
    }
}
