/*
 * Material code, name and tighValue, all as text, with no quantity.
 */
namespace _01commom.model
{
    public class NewMaterial
    {
        public string materialCode { get; set; }
        public string materialName { get; set; }
        public string tighValue { get; set; }

    }
}
