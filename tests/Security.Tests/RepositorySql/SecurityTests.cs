/*
 * Exercises the repositories for users, roles, memberships, access tokens and auth providers. Each
 * repository is built directly on the factory of the fixture's shared database. The membership
 * test first seeds a project with ProjectTests.AddAsync, because a project role must point to an
 * existing project. Every test writes through the repositories and checks the reads, updates and
 * cascading deletes that follow.
 */
using AI.Domain.ExternalAuth.Enums;
using AI.Enterprise.Security.Entities;
using AI.Enterprise.Security.Projections;
using Repository.Sql;

namespace Security.Tests.RepositorySql;

public sealed class SecurityTests : IClassFixture<SqlStore>
{
    private readonly SqlStore _store;

    /// <summary>
    /// Only the fixture is kept; each test builds the repositories it needs.
    /// </summary>
    public SecurityTests(SqlStore store) => _store = store;

    [Fact]
    public async Task Users_roles_members_and_permissions_are_stored()
    {
        var users = new UserRepository(SqlStore.Log<UserRepository>(), _store.Factory);
        var roles = new RoleRepository(SqlStore.Log<RoleRepository>(), _store.Factory);
        var members = new MemberRepository(SqlStore.Log<MemberRepository>(), _store.Factory);
        var global = new SqlGlobalRepositoryAsync(SqlStore.Log<SqlGlobalRepositoryAsync>(), _store.Factory);
        var project = await ProjectTests.AddAsync(global, "Members");

        // Each insert returns the generated id that the later links use.
        var userId = await users.InsertAsync(new UserEntity { Name = "Ann", Login = "ann", Email = "ann@example.org", IsActive = true }, default);
        var admin = await roles.InsertAsync(new Role { Name = "Admin", IsGlobal = true, IsAdmin = true }, default);
        var viewer = await roles.InsertAsync(new Role { Name = "Viewer" }, default);

        // Combines one global role, Admin, and one project role, Viewer, on the seeded project.
        // Both are given member id 0.
        var info = new UserInfo(userId, new GlobalMemberInfo(0, admin), new[] { new ProjectMemberInfo(0, viewer, project.Id, project.Name) });
        var changes = await members.UpsertAsync(info, default);
        Assert.Single(changes.GlobalMember!);
        // The upsert groups its project changes by action, and a single Added entry is expected.
        Assert.Equal(new[] { AI.Domain.Permission.MemberAction.Added }, changes.ProjectMembers.Keys);

        var stored = await members.GetAsync(userId, default);
        Assert.Equal(admin, stored.GlobalMemberInfo.RoleId);
        // The stored membership carries the project's name, so the read must join projects.
        Assert.Equal("Members", Assert.Single(stored.ProjectMemberInfos).ProjectName);
        Assert.Equal("Admin", Assert.Single(await new GlobalMemberRepository(SqlStore.Log<GlobalMemberRepository>(), _store.Factory).GetGlobalRolesForUserAsync(userId, default)).Name);
        var projectMembers = new ProjectMemberRepository(SqlStore.Log<ProjectMemberRepository>(), _store.Factory);
        Assert.Equal(viewer, Assert.Single(await projectMembers.GetProjectsPermissionsForUserAsync(userId, default)).RoleId);
        // A partial login fragment in different case is expected to find the user.
        Assert.Equal("ann", Assert.Single(await users.SearchAsync("AN", default)).Login);

        // Deleting the user's memberships must also empty the project's member list.
        await members.DeleteAsync(userId, default);
        Assert.Empty(await projectMembers.GetMembersInProjectAsync(project.Id, default));
    }

    [Fact]
    public async Task A_revoked_access_token_is_no_longer_found()
    {
        var tokens = new AccessTokenRepository(SqlStore.Log<AccessTokenRepository>(), _store.Factory);
        // The token expires one day after creation and is later found by its key.
        var id = await tokens.InsertAsync(new AccessToken { Name = "ci", Key = "secret-key", CreatedDateTime = DateTime.UtcNow, ExpiresDateTime = DateTime.UtcNow.AddDays(1), UserCreatorId = Guid.NewGuid() }, default);

        Assert.Equal(id, (await tokens.GetByKeyAsync("secret-key", default)).Id);
        // After the revoke, lookups by key and by id both return null.
        await tokens.RevokeAsync(id, default);

        Assert.Null(await tokens.GetByKeyAsync("secret-key", default));
        Assert.Null(await tokens.GetAsync(id, default));
    }

    [Fact]
    public async Task Auth_providers_keep_their_role_and_user_mappings()
    {
        var providers = new AuthProviderRepository(SqlStore.Log<AuthProviderRepository>(), _store.Factory);
        var roleMappings = new RoleMappingsRepository(SqlStore.Log<RoleMappingsRepository>(), _store.Factory);
        var userMappings = new UserMappingsRepository(SqlStore.Log<UserMappingsRepository>(), _store.Factory);
        // The settings id is the handle used for both the lookup and the delete.
        var settingsId = Guid.NewGuid();
        var id = await providers.InsertAsync(new AuthProviderEntity { Name = "LDAP", SettingsId = settingsId, Enabled = true }, default);
        await roleMappings.InsertAsync(new RoleMappingsEntity { AuthProviderId = id, Field = "group", Values = "admins", GlobalRoleId = 1 }, default);
        await userMappings.InsertAsync(new UserMappingsEntity { AuthProviderId = id, Field = UserMappingField.Email, Value = "mail" }, default);

        // The update is matched by Id and overwrites the name and the Enabled flag; the read goes
        // back through the settings id.
        await providers.UpdateAsync(new AuthProviderEntity { Id = id, Name = "LDAP 2", SettingsId = settingsId, Enabled = false }, default);
        var provider = await providers.GetBySettingsIdAsync(settingsId, default);
        Assert.Equal("LDAP 2", provider.Name);
        Assert.Equal("admins", Assert.Single(await roleMappings.GetByProviderIdAsync(id, default)).Values);
        Assert.Equal("mail", Assert.Single(await userMappings.GetByProviderIdAsync(id, default)).Value);

        // Deleting the provider must also remove its role mappings.
        await providers.DeleteBySettingsIdAsync(settingsId, default);
        Assert.Empty(await roleMappings.GetByProviderIdAsync(id, default));
    }
}
