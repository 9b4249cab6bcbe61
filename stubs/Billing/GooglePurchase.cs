// Stand-in for the Google in-app billing plug-in's GooglePurchase: the bought product's id.
public class GooglePurchase
{
    public string productId;
}
