/*
 * Base store for component data, where each item is a struct in an array and its index at
 * insertion is the id callers use. Items are never removed; Initialise resets the count, so later
 * adds overwrite from index 0.
 */
namespace LorlaZa.SandwichComponents
{
  internal abstract class Component<T> where T : struct
  {
    #region Fields

    private T[] data;

    /// <summary>
    /// Contains the current number of items in the data array.
    /// </summary>
    private int numberOfItems;

		#endregion

    #region Constructors

    protected Component()
    {
      this.data = new T[0];
    }

    #endregion

    #region Properties

    protected T[] Data { get { return data; } }
    protected int NumberOfItems {  get { return numberOfItems; } }
    public T this[int id] { get { return data[id]; } }

    #endregion

    #region Methods (Public Virtual)

    internal virtual void Initialise()
    {
      numberOfItems = 0;
      data.Initialize();
    }

    #endregion

    #region Methods (Protected)

    protected int AddComponentData(T item)
    {
      if (numberOfItems == data.Length)
      {
        GrowArray();
      }

      data[numberOfItems] = item;

      return numberOfItems++;
    }
    
    #endregion

    #region Methods (Private)

    private void GrowArray()
    {
      var updateLocal = data;
      
      // Grows by one slot per add once full, so adding n items to a full array copies it n times.
      data = new T[data.Length + 1];

      updateLocal.CopyTo(data, 0);
    }  
    
    #endregion
  }
}
