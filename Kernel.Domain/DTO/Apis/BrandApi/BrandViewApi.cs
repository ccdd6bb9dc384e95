/*
 * Reuses BrandView unchanged under the Apis.BrandApi namespace.
 */
namespace Kernel.Domain.DTO.Apis.BrandApi;

public class BrandViewApi : Configuration.Brands.BrandView
{
}
