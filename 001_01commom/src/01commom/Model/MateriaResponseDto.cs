/*
 * Order and serial numbers with two InstructionMaterial lists, data and data90_3, plus step90_3.
 */
namespace _01commom.model
{
    public class MateriaResponseDto
    {
        public string OrderNum { get; set; }
        public string SerieNum { get; set; }
        public List<InstructionMaterial> data { get; set; }
        public List<InstructionMaterial> data90_3 { get; set; }

        public int step90_3 {  get; set; }  
    }
}
