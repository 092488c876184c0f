namespace vsoftware_comman_api
{
    // The maker's product class; MigrateToGmail holds one but uses none of its members.
    public class Product
    {
    }
}
