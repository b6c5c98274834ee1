/*
 * Creates a Parser as an IConfigParser and calls its generic ParseStringToObjects with an empty
 * string for int, for ScriptForAnalysis and for DataTables. Nothing is kept from the calls, and
 * the constructor does nothing.
 */
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.DataProcessing.CSV;

namespace DefaultNamespace
{
    public class ScriptForAnalysis
    {
        public ScriptForAnalysis()
        {
        }

        public void ParserCalls()
        {
            IConfigParser configParser = new Parser();
            //<format off>
            configParser.ParseStringToObjects<int>(string.Empty);
            configParser.ParseStringToObjects<ScriptForAnalysis>(string.Empty);
            configParser.ParseStringToObjects<GalraLio.MyGym.Data.DataTables>(string.Empty);
            //<format on>
        }
    }
}
