/*
 * Serves the referral endpoints under api/public. One returns the referral entries of a group,
 * filling in signed material links and fallback avatar URLs. The other passes a group id and a
 * refer-to id to the refer service's proceed call. Both reject an empty group id and turn service
 * failures into 400 responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Data.Services.Contract;
using Data.Utility.Constants;
using TallaNo.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models;
using Models.Dto.User;

namespace TallaNo.Controllers;

/// <summary>
/// Neither this class nor its actions carry an authorization attribute.
/// </summary>
[Route("api/public")]
public class PublicController : BaseController
{
    private readonly IReferService referService;
    private readonly IConfiguration configuration;
    private readonly IGoogleCloudStorageService googleCloudStorageService;

    public PublicController(IReferService referService, IConfiguration configuration, IGoogleCloudStorageService googleCloudStorageService)
    {
        this.referService = referService;
        this.configuration = configuration;
        this.googleCloudStorageService = googleCloudStorageService;
    }


    [HttpGet]
    [Route("referral/{groupId}")]
    public async Task<IActionResult> ReferralDetail([FromRoute] Guid groupId)
    {
        if (groupId == Guid.Empty)
        {
            return BadRequest(new ResponseModel {StatusCode = 400, Errors = "Group id is empty"});
        }

        List<ReferralEntityDetails>? data = await this.referService.GetReferByGroupIdForProceeding(groupId);
        if (data == null)
        {
            // A null list still answers HTTP 200, with 204 in the body.
            return Ok(new ResponseModel {StatusCode = 204, Errors = "There is not refer members"});
        }

        foreach (var item in data)
        {
            if (item.Entity != null)
            {
                if (item.Materials != null && item.Materials.Any())
                {
                    foreach (var material in item.Materials)
                    {
                        // Each material in the response gets a freshly signed link for its stored
                        // path. This makes one storage call per material.
                        var link = await this.googleCloudStorageService.GetSignedUrlAsync(material.Path, true, 30);
                        material.Link = link;
                    }
                }

                if (string.IsNullOrEmpty(item.Entity.ProfileImage))
                {
                    // With no stored image, an avatar URL from the ui-avatars service is built
                    // from the name: "Ana" and "Lee" give "Ana+Lee". Without a first name, the
                    // part of the email before the @ is used instead.
                    var name = item.Entity.FirstName != null ? item.Entity.FirstName + "+" + (item.Entity.LastName ?? string.Empty) : item.Entity?.Email?.Split("@")[0];
                    item.Entity.ProfileImage = "https://ui-avatars.com/api/?name=" + name + "&size=330";
                }
            }
        }

        return Ok(new ResponseModel {StatusCode = 200, Data = data});
    }
    [HttpGet]
    [Route("referral/proceed/{groupId:guid}/{referToId}")]
    public async Task<IActionResult> ReferralCustomerProceedRequest([FromRoute(Name = "groupId")] Guid groupId, [FromRoute(Name = "referToId")] string referToId)
    {
        // The route constraint already makes groupId parse as a Guid. This check also rejects
        // Guid.Empty and an empty referToId.
        if (groupId == Guid.Empty || string.IsNullOrEmpty(referToId))
        {
            return BadRequest(new ResponseModel { StatusCode = 400, Errors = "Invalid input values" });
        }
        try
        {
            // A false result and a thrown exception both answer 400, the exception case with its
            // message.
            var res = await this.referService.ReferralProceed(groupId, referToId);
            return !res ?
                   BadRequest(new ResponseModel {StatusCode = 400, Errors = "Proceed request failed"}) :
                   Ok(new ResponseModel {StatusCode = 200, Data = true});
        }
        catch (Exception e)
        {
            return BadRequest(new ResponseModel {StatusCode = 400, Errors = e.Message});
        }
    }

}
