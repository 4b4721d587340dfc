using ni.utils.array;

namespace ni.async {
    public class DelegateUtils {
    }
}
