namespace Data.Services.Contract
{
    /// <summary>
    /// A service that keeps one kind of entity, shown as its DTO, under keys of type TKey.
    /// </summary>
    public interface ICrudService<TEntity, TDto, TKey>
    {
    }
}
