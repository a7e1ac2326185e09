/*
 * Delegate shape that takes an instance of T and a DataReader.
 */
namespace tabtoy
{
    public delegate void DeserializeHandler<T>(T ins, DataReader reader);
}
