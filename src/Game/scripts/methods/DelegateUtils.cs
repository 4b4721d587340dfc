
/*
 * Declares DelegateUtils, an empty class with no members.
 */
namespace ni.async {
    public class DelegateUtils {
    }
}
