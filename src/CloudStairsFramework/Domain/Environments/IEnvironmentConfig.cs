/*
 * Declares an empty marker interface for environment configuration types.
 */
namespace CloudStairsFramework.Domain.Environments
{
    public interface IEnvironmentConfig
    {
    }
}
