// Stand-in for the LitJson library, which NuGet does not serve here: only the members that
// JsonFilePack calls, handing the work on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        internal JToken m_pToken;

        public JsonData()
        {
            m_pToken = new JObject();
        }

        internal JsonData(JToken pToken)
        {
            m_pToken = pToken;
        }

        public JsonData this[string szName]
        {
            set { ((JObject)m_pToken)[szName] = value.m_pToken; }
        }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string szJson)
        {
            return new JsonData(JToken.Parse(szJson));
        }

        public static string ToJson(JsonData pData)
        {
            return pData.m_pToken.ToString(Formatting.None);
        }
    }
}
