/*
 * One material line with a code, a name, an integer quantity and tighValue kept as text.
 */
namespace _01commom.model
{
    public class InstructionMaterial
    {
        public string materialCode { get; set; }
        public string materialName { get; set; }
        public int quantity { get; set; }
        public string tighValue {  get; set; }

    }
}
