/*
 * Supplies the certificate that the endpoint reports as its default author.
 */
namespace CloudStairsRuntime.Repositories
{
    using System.Security.Cryptography.X509Certificates;

    public interface IDefaultAuthorRepository
    {
        X509Certificate2 GetDefaultAuthor();
    }
}
