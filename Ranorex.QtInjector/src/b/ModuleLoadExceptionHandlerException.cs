namespace b
{
  using System;
  using System.Runtime.Serialization;
  using System.Security;
  
  [Serializable()]
  internal class ModuleLoadExceptionHandlerException : ModuleLoadException
  {
    private Exception nestedException;
    
    private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
    
    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : 
        base(info, context)
    {
      this.nestedException = ((Exception)(info.GetValue("NestedException", typeof(Exception))));
    }
    
    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : 
        base(message, innerException)
    {
      this.NestedException = nestedException;
    }
    
    public Exception NestedException
    {
      get
      {
        return this.nestedException;}
      set
      {
        this.nestedException = value;}
    }
    
    public override string ToString()
    {
      return string.Format(formatString, new object[] {
              this.GetType(), this.Message != null ? this.Message : string.Empty, (this.InnerException != null) ? this.InnerException.ToString() : string.Empty, this.NestedException != null ? this.NestedException.ToString() : string.Empty});
    }
    
    [SecurityCritical()]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("NestedException", this.NestedException, typeof(Exception));
    }
  }
}
