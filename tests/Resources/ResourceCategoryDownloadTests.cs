/*
 * A LocalHttp server answers /category with a JSON list that Category.FromUrl parses; the first
 * entry becomes Default, and a failed lookup by name leaves an item whose name is null. When
 * nothing answers at the address, FromUrl gives null.
 */
using Xunit;

public class ResourceCategoryDownloadTests
{
    [Fact]
    public void ACategoryListIsFetchedFromItsServerAndLookedUpByNameAndId()
    {
        using (var server = new LocalHttp())
        {
            server.Route("/category", 200, "[{\"name\":\"人物\",\"id\":3,\"count\":12},{\"name\":\"道具\",\"id\":7,\"count\":4}]", "Content-Type: application/json");
            Category category = Category.FromUrl(server.Address + "category");
            Assert.Equal(new[] { "人物", "道具" }, category.GetNames());
            Assert.Equal("人物", category.Default.name);
            Assert.Equal(4, category.GetCategoryByName("道具").count);
            Assert.True(category.TryGetCategoryByID(7, out CategoryItem item));
            Assert.Equal("道具", item.name);
            Assert.False(category.TryGetCategoryByName("场景", out item));
            Assert.Null(item.name);
        }
    }

    [Fact]
    public void AServerThatCannotBeReachedGivesNoCategory()
    {
        string address;
        // The server is disposed at once, leaving an address where nothing answers.
        using (var server = new LocalHttp()) address = server.Address;
        Assert.Null(Category.FromUrl(address + "category"));
    }
}
