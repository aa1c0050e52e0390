/*
 * Checks the mailing contract models. A profile with an id must round-trip through MessagePack
 * together with its nested authentication, and the patch, profile and test-mail models must fill
 * values from one another.
 */
using AI.Enterprise.Mailing.Contracts;
using MessagePack;

namespace Security.Tests.MailingContracts;

public class MailContractsTests
{
    [Fact]
    public void ProfileWithId_RoundTripsThroughMessagePack()
    {
        var profile = new MailProfileModelWithId
        {
            Id = Guid.NewGuid(),
            ProfileName = "reports",
            Port = 587,
            Authentication = new AI.Mailing.Contracts.MailAuthentication { IsAuthRequired = true, Username = "bot", Password = "pw" },
        };

        var copy = MessagePackSerializer.Deserialize<MailProfileModelWithId>(MessagePackSerializer.Serialize(profile));

        Assert.Equal((profile.Id, "reports", 587), (copy.Id, copy.ProfileName, copy.Port));
        Assert.Equal(("bot", "pw", true), (copy.Authentication.Username, copy.Authentication.Password, copy.Authentication.IsAuthRequired));
    }

    [Fact]
    public void PatchAndTestModels_FillFromTheProfile()
    {
        var patch = new MailProfilePatchModel { ProfileName = "p", Port = 25, Authentication = new MailAuthenticationPatch { Username = "u" } };
        var profile = new MailProfileModel(patch);
        var test = new TestMailModel { Subject = "own" };

        // FillNullFields keeps the test mail's own Subject and takes only its unset fields from
        // the profile: here Port 2525 and an authentication whose Username is empty.
        test.FillNullFields(new MailProfileModel(new MailProfilePatchModel { Subject = "stored", Port = 2525 }));

        Assert.Equal(("u", false), (profile.Authentication.Username, profile.Authentication.IsAuthRequired));
        Assert.Equal(("own", 2525, ""), (test.Subject, test.Port, test.Authentication.Username));
        // A patch with nothing set cannot build a profile and throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => new MailProfileModel(new MailProfilePatchModel()));
    }
}
