/*
 * Supplies AutoMapper helpers: a holder for the forward and reverse mapping expressions of one
 * type pair, and a resolver that turns a RoleAccess's AccessId into a display name.
 */
using System.Linq;
using AutoMapper;
using Data.Utility.Constants;
using Database;
using Microsoft.AspNetCore.Identity;
using Models.DB.Roles;
using Models.DB.Users;
using Models.Dto;
using Models.Dto.Roles;
using Models.VM;

namespace TallaNo
{
    internal class AddMapResult<TSource, TDest>
    {
        public required IMappingExpression<TSource, TDest> Source { get; set; }

        public required IMappingExpression<TDest, TSource> Destination { get; set; }
    }

    internal class RoleAccessNameResolver : IValueResolver<RoleAccess, RoleAccessDto, string>
    {
        public string Resolve(RoleAccess source, RoleAccessDto destination, string destMember, ResolutionContext context)
        {
            var accessId = source.AccessId;
            var access = RoleAccesses.RoleAccessList.FirstOrDefault(ra => ra.Id == accessId);
            // An AccessId absent from RoleAccessList yields an empty string, never null.
            return access?.Name ?? string.Empty;

        }
    }
}
