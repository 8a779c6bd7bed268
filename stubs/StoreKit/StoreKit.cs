// Stand-in for the store layer's types (a billing service, not rebuilt): the events the purchase controller reports.
public enum StoreKitEvent { PurchaseSucceeded, PurchaseFailed, PurchaseCancelled }

public class StoreKitHandler { }
