/*
 * Holds two plain category shapes that both carry Id and Name, where CategoriesModel also adds a
 * Selected flag.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class CategoryModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

    }
    public class CategoriesModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
