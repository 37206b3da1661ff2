namespace Dralenix.Companies.Models
{
    /// <summary>
    /// The platform's holder of the company configuration; the app resolves it through the
    /// DependencyService.
    /// </summary>
    public interface IMothership
    {
        Configuration AppConfiguration { get; }

        void OnlyShowRegions(CompanyModel company, string[] regionNames);

        void IgnoreRegions(CompanyModel company, string[] regionNames);
    }
}
