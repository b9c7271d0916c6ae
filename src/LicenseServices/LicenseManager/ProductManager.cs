namespace LicenseServices.LicenseManager
{
    using System.Collections.Generic;
    using LicenseClient;

    /// <summary>
    /// Knows the products that the licenses of this host are for.
    /// </summary>
    public static class ProductManager
    {
        /// <summary>
        /// The products of the last license list.
        /// </summary>
        private static List<Product> products = new List<Product>();

        /// <summary>
        /// Gets the products of the last license list.
        /// </summary>
        public static List<Product> Products
        {
            get
            {
                return products;
            }
        }

        /// <summary>
        /// Makes the list of the products that the licenses are for, each product once, and keeps it.
        /// </summary>
        /// <param name="licenseInfos">The licenses.</param>
        /// <returns>The products.</returns>
        public static List<Product> GetProductListFromLicenseInfo(List<LicenseInfo> licenseInfos)
        {
            List<Product> list = new List<Product>();

            foreach (LicenseInfo licenseInfo in licenseInfos)
            {
                Product product = new Product(licenseInfo.Product);

                if (!list.Exists(p => p.Uuid == product.Uuid))
                    list.Add(product);
            }

            products = list;
            return list;
        }

        /// <summary>
        /// Gets the install state of a product: not installed where no license is for it, installed where it has an active license, else available.
        /// </summary>
        /// <param name="uuid">The product's id.</param>
        /// <returns>The install state.</returns>
        public static InstallState GetProductInstallState(string uuid)
        {
            Product product = products.Find(p => p.Uuid == uuid);

            if (ReferenceEquals(product, null))
                return InstallState.NotInstalled;

            return product.ProductActiveLicense != null ? InstallState.Installed : InstallState.Available;
        }
    }
}
