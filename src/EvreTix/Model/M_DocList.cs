/*
 * Declares the M_DocList model type, which carries no data.
 */
namespace EvreTix.Model
{
    public class M_DocList
    {
    }
}
