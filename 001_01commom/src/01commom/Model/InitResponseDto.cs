/*
 * Initial response holding a material payload, a station name, a count kept as text and a step
 * number.
 */
namespace _01commom.model
{
    public class InitResponseDto
    {
        public MateriaResponseDto output { get; set; }
        public string StationName { get; set; }
        public string Count { get; set; }
        public int step {  get; set; } 

    }
}
