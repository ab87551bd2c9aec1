/*
 * Gender values; UNKNOWN is 0 and the default, and WITHHELD comes last.
 */
namespace FuseMisc
{
  public enum Gender
  {
    UNKNOWN,
    MALE,
    FEMALE,
    UNDECIDED,
    WITHHELD
  }
}
