/*
 * Locale contract: initialize with an id, look up strings by Str or string key, and export to TSV.
 */
namespace ni.locale {

using ni.resources;
using ni.utils.str;
using ni.game;

    public interface ILocale {
        void initialize(Str localeId);

        LocaleRes getLocale();

        string get(Str key);
        string get(string key);

        void exportToTSV();
    }

}
