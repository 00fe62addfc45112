// Stand-in for the mail server, which can't be reached from these machines: an SMTP server on
// 127.0.0.1 that speaks implicit TLS with the certificate it is given, accepts a login with the
// configured user and password, and writes each message it receives to a folder as a .eml file.
// Usage: SmtpStandIn <port> <certificate.pem> <key.pem> <mail folder> <user> <password>
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;
using System.Buffers;
using System.Security.Cryptography.X509Certificates;

var port = int.Parse(args[0]);
var certificate = X509Certificate2.CreateFromPemFile(args[1], args[2]);
// The TLS stack on Linux takes the key from an exported certificate, not from an ephemeral one.
certificate = X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);
var folder = args[3];
Directory.CreateDirectory(folder);

var options = new SmtpServerOptionsBuilder()
    .ServerName("localhost")
    .Endpoint(endpoint => endpoint
        .Endpoint(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, port))
        .IsSecure(true)
        .Certificate(certificate)
        .AuthenticationRequired(true)
        .AllowUnsecureAuthentication(false))
    .Build();

var services = new ServiceProvider();
services.Add(new FolderMessageStore(folder));
services.Add(new LoginAuthenticator(args[4], args[5]));

Console.WriteLine($"SMTP stand-in on 127.0.0.1:{port}, mail in {folder}");
await new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);

class FolderMessageStore(string folder) : MessageStore
{
    public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
        ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
    {
        var name = $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.eml";
        var temporary = Path.Combine(folder, name + ".part");
        await using (var file = File.Create(temporary))
        {
            foreach (var segment in buffer)
                await file.WriteAsync(segment, cancellationToken);
        }
        File.Move(temporary, Path.Combine(folder, name));
        return SmtpResponse.Ok;
    }
}

class LoginAuthenticator(string user, string password) : IUserAuthenticator
{
    public Task<bool> AuthenticateAsync(ISessionContext context, string userName, string userPassword, CancellationToken cancellationToken) =>
        Task.FromResult(userName == user && userPassword == password);
}
