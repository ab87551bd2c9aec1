/*
 * Purchase outcomes: purchased, canceled or refunded, with PURCHASED as 0.
 */
namespace FuseMisc
{
  public enum IAPState { 
    PURCHASED, 
    CANCELED, 
    REFUNDED
  }
}
